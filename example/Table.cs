// The start: it plays the host's part that a Unity scene would. It builds the table, runs the
// stand-in's frames, prints every seat's texts when they change, and hands each typed line to the
// seat whose input box is open, as the box's end-of-edit event would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers that stand in for the scene setup and for a player's typing; the tests call
/// Build, Mat, Cards, OpenSeat and Type as well.
/// </summary>
public static class Table
{
    public static Blackjack Build()
    {
        // NewScene empties the scene list and the coroutines and resets the clock, so objects from
        // an earlier Build no longer get Start or Update when each test builds its own table.
        Engine.NewScene();
        Blackjack table = new GameObject("Blackjack").AddComponent<Blackjack>();
        table.Players = new List<BlackjackPlayer>();
        // The order fixes Players: index 0 is the seat named Dealer, which the tests expect to be
        // marked as dealer after the first frame.
        foreach (string name in new string[] { "Dealer", "Player 1", "Player 2" })
        {
            BlackjackPlayer seat = new GameObject(name).AddComponent<BlackjackPlayer>();
            seat.hand = new List<int>();
            seat.chips = 500;
            PlayMat mat = Child(seat.transform, "PlayMat").AddComponent<PlayMat>();
            mat.playerName = Child(mat.transform, "Name").AddComponent<Text>();
            mat.hand = Child(mat.transform, "Hand");
            // The card text sits on Hand's first child rather than on Hand itself, because Cards
            // reads it through GetChild(0).
            Child(mat.hand.transform, "Cards").AddComponent<Text>();
            mat.handVal = Child(mat.transform, "Hand value").AddComponent<Text>();
            mat.chipVal = Child(mat.transform, "Chips").AddComponent<Text>();
            mat.instructions = Child(mat.transform, "Instructions").AddComponent<Text>();
            mat.inputField = Child(mat.transform, "Input").AddComponent<InputField>();
            table.Players.Add(seat);
        }
        return table;
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    public static PlayMat Mat(BlackjackPlayer seat)
    {
        return seat.GetComponentInChildren<PlayMat>();
    }

    public static string Cards(BlackjackPlayer seat)
    {
        return Mat(seat).hand.transform.GetChild(0).GetComponent<Text>().text;
    }

    public static BlackjackPlayer OpenSeat(Blackjack table)
    {
        // Gives the first seat whose box object is active, or null when no box is open.
        return table.Players.Find(seat => Mat(seat).inputField.gameObject.activeSelf);
    }

    public static void Type(BlackjackPlayer seat, string line)
    {
        // The text is set before both checks run, as an edit would leave it when the box's
        // end-of-edit event fires.
        Mat(seat).inputField.text = line;
        seat.CheckBet();
        seat.CheckPlay();
    }

    static string Screen(Blackjack table)
    {
        string screen = "";
        foreach (BlackjackPlayer seat in table.Players)
        {
            PlayMat mat = Mat(seat);
            screen += "\n==== " + mat.playerName.text + " ====\n" + Cards(seat) + "\n" + mat.handVal.text + "\n"
                + mat.chipVal.text + "\n" + mat.instructions.text + "\n";
        }
        return screen;
    }

    static void Main()
    {
        Blackjack table = Build();
        string shown = "";
        while (true)
        {
            // A box opens after the frame's Updates, so it is typed into once a frame has shown it.
            BlackjackPlayer seat = OpenSeat(table);
            Engine.Frame();
            string screen = Screen(table);
            // Printing only on change keeps a frame that alters nothing from repeating the whole
            // screen.
            if (screen != shown)
            {
                Console.WriteLine(screen);
                shown = screen;
            }
            // If the frame closed this box or opened another one, nothing is read and the loop
            // runs another frame.
            if (seat != null && OpenSeat(table) == seat)
            {
                Console.Write(seat.gameObject.name + "'s box holds \"" + Mat(seat).inputField.text + "\", type: ");
                string line = Console.ReadLine();
                // ReadLine gives null at the end of input, which ends the program instead of
                // looping forever.
                if (line == null)
                {
                    return;
                }
                Type(seat, line);
            }
        }
    }
}
