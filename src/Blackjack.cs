/*
 * Runs an endless loop of blackjack rounds over the Players list, with Players[0] as the dealer.
 * Each round, StartGame resets the shared static Deck and clears every hand. It then awaits each
 * phase coroutine in turn: bets, two cards per seat, each player's turn and then the dealer's, and
 * results. The playing flag keeps Update from starting another round until the results are done.
 * Draw, Hit and GetHandValue are what the players call back into during their turns and scoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Blackjack : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the dealer: Start flags it, Play runs it after everyone else, and Result visits
    /// it first so dealerVal is set before any player is settled.
    /// </summary>
    public List<BlackjackPlayer> Players;
    public string[] suitCodes = new string[4] { "Clubs", "Diamonds", "Hearts", "Spades" };

    public string[] valCodes = new string[13] { "Ace", "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King" };

    private bool playing;

    /// <summary>
    /// The dealer's Result writes this and each later player's Result reads it, all within one pass
    /// of Result.
    /// </summary>
    public int dealerVal;
    /// <summary>
    /// Seconds paused between phases; Deal waits half of this after each seat.
    /// </summary>
    public float pauseTime = 5;

    // Start is called before the first frame update
    void Start()
    {
        Deck.ResetDeck();
        if (Players.Count > 0)
        {
            Players[0].isDealer = true;
        }
        StartCoroutine(StartGame());
    }

    // Update is called once per frame
    void Update()
    {
        if (!playing)
        {
            StartCoroutine(StartGame());
        }
    }

    IEnumerator StartGame()
    {
        // Set before the first yield, so the call runs synchronously up to here and Update sees
        // playing as true before it can start a second round.
        playing = true;

        Debug.Log("Starting game...");
        ResetGame();
        yield return new WaitForSeconds(pauseTime);

        Debug.Log("Players place your bets...");
        yield return Bet();

        Debug.Log("Dealing...");
        yield return Deal();
        
        Debug.Log("Playing...");
        yield return Play();
        Debug.Log("Round Finished");
        yield return Result();
        playing = false;
    }

    IEnumerator Bet()
    {
        for (int i = 0; i < Players.Count; i++)
        {
            Debug.Log("Turn: Player " + (i + 1));
            yield return Players[i].Bet();
        }
        yield return new WaitForSeconds(pauseTime);
    }

    IEnumerator Deal()
    {
        for (int i = 0; i < Players.Count; i++)
        {
            Debug.Log("Turn: Player " + (i + 1));
            int newCard = Draw();
            int newCard2 = Draw();

            Players[i].hand.Add(newCard);
            Players[i].hand.Add(newCard2);

            yield return new WaitForSeconds(pauseTime / 2);
        }
    }

    IEnumerator Play()
    {
        // Starts at 1 so the dealer at index 0 acts last.
        for (int i = 1; i < Players.Count; i++)
        {
            Debug.Log("Turn: Player " + (i + 1));
            yield return Players[i].Play();
        }
        Debug.Log("Turn: Dealer");
        yield return Players[0].Play();
        yield return new WaitForSeconds(pauseTime);
    }

    IEnumerator Result()
    {
        for (int i = 0; i < Players.Count; i++)
        {
            Debug.Log("Turn: Player " + (i + 1));
            yield return Players[i].Result();
        }
    }

    public int Draw()
    {
        // When the pile runs out mid-round, it is rebuilt from every card not held in a hand, so
        // no card can be dealt twice.
        if (Deck.deck.Count == 0)
        {
            Deck.ResetDeckWithCardsInPlay(GetCardsInPlay());
        }
        return Deck.DrawCard();
    }

    /// <summary>
    /// Cards are valued by parsing the text name: numbers at face value, Jack/Queen/King as 10,
    /// Aces added last; an ace counts 11 only while the aces after it can still count 1. Example:
    /// Ace, Ace, 9 gives 9, then 9+11+1 fits so 20, then 20+11&gt;21 so 21.
    /// </summary>
    public int GetHandValue(List<int> hand)
    {
        int handVal = 0;
        int numAces = 0;
        for (int i = 0; i < hand.Count; i++)
        {
            // Card text has the form suit:value, such as "Hearts:Queen". Index 1 is the value,
            // which is parsed as a number, matched as Ace, or otherwise counted as a face card.
            string val = Deck.ConvertIndexToCard(hand[i]).Split(':')[1];
            if (int.TryParse(val, out int num))
            {
                handVal += num;
            }
            else if (val == "Ace")
            {
                numAces += 1;
            }
            else
            {
                handVal += 10;
            }
        }
        for (int i = 0; i < numAces; i++)
        {
            if (handVal + 11 + (numAces - i - 1) > 21)
            {
                handVal += 1;
            }
            else
            {
                handVal += 11;
            }
        }
        return handVal;
    }

    public void Hit(BlackjackPlayer player)
    {
        player.hand.Add(Draw());
    }

    /// <summary>
    /// Collects every card in every hand, the dealer's included, so the refill in Draw leaves them
    /// out.
    /// </summary>
    List<int> GetCardsInPlay()
    {
        List<int> cardsInPlay = new List<int>();
        for (int i = 0; i < Players.Count; i++)
        {
            for (int j = 0; j < Players[i].hand.Count; j++)
            {
                cardsInPlay.Add(Players[i].hand[j]);
            }
        }
        return cardsInPlay;
    }

    void ResetGame()
    {
        // Starts each round with a full shuffled 52-card pile, and the hands are cleared to match.
        Deck.ResetDeck();
        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].hand.Clear();
        }
    }
}
