/*
 * Keeps one static shuffled pile of card numbers, 0 to 51, and turns a number into suit:value
 * text. The suit is num / 13 and the value is num % 13, each looked up in its array. ResetDeck
 * builds a full shuffled pile, while ResetDeckWithCardsInPlay builds one from only the cards
 * missing from the given list. DrawCard takes cards from the front of the list.
 */
using System.Collections.Generic;
using UnityEngine;

// Deck takes inspiration from Fisher-Yates shuffling algorithm but uses a "pull" technique from an array
public class Deck
{
    /// <summary>
    /// The front of the list is the top card, and each shuffle adds every card number at most once.
    /// </summary>
    public static List<int> deck;
    /// <summary>
    /// ConvertIndexToCard refuses to name a card until one of the reset methods has run.
    /// </summary>
    static bool initialized = false;

    public static string[] suitCodes = new string[4] { "Clubs", "Diamonds", "Hearts", "Spades" };

    public static string[] valCodes = new string[13] { "Ace", "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King" };
    static int numSuits;
    static int numCardsPerSuit;
    static int maxDeckSize;

    public static void ResetDeck()
    {
        deck = new List<int>();
        numCardsPerSuit = valCodes.Length;
        numSuits = suitCodes.Length;
        maxDeckSize = numSuits * numCardsPerSuit;
        ShuffleDeck();
        initialized = true;
    }

    public static void ResetDeckWithCardsInPlay(List<int> cardsStillInPlay)
    {
        numCardsPerSuit = valCodes.Length;
        numSuits = suitCodes.Length;
        maxDeckSize = numSuits * numCardsPerSuit;
        ShuffleDeckWithCardsInPlay(cardsStillInPlay);
        initialized = true;
    }

    public static string ConvertIndexToCard(int num)
    {
        if (!initialized)
        {
            DeckNotInitializedError();
            return "N/A";
        }

        if (num >= maxDeckSize)
        {
            return "N/A";
        }

        // For example, 27 / 13 = 2 picks Hearts and 27 % 13 = 1 picks "2", giving "Hearts:2".
        int suitIndex = num / numCardsPerSuit;
        int numIndex = num % numCardsPerSuit;
        string suit = suitCodes[suitIndex];
        string val = valCodes[numIndex];

        return suit + ":" + val;
    }

    public static int DrawCard()
    {
        if (deck.Count == 0)
        {
            // Returns -1 when the pile is empty.
            return -1;
        }
        int newCard = deck[0];
        deck.RemoveAt(0);
        return newCard;
    }

    // deck with all 52 cards
    static void ShuffleDeck()
    {
        deck.Clear();
        List<int> cardsLeft = new List<int>();

        for (int i = 0; i < maxDeckSize; i++)
        {
            cardsLeft.Add(i);
        }

        while (cardsLeft.Count > 0)
        {
            // Each pass moves one random remaining card into the pile. Random.Range with ints
            // excludes its upper bound, so every remaining card is equally likely to be picked.
            int index = Random.Range(0, cardsLeft.Count);
            deck.Add(cardsLeft[index]);
            cardsLeft.RemoveAt(index);
        }
    }

    static void ShuffleDeckWithCardsInPlay(List<int> cardsStillInPlay)
    {

        deck.Clear();
        List<int> cardsLeft = new List<int>();

        for (int i = 0; i < maxDeckSize; i++)
        {
            // Cards still held in hands are left out, so a refill cannot deal a copy.
            if (!cardsStillInPlay.Contains(i))
            {
                cardsLeft.Add(i);
            }
        }

        System.Random rand = new System.Random();
        while (cardsLeft.Count > 0)
        {
            int index = rand.Next(0, cardsLeft.Count);
            deck.Add(cardsLeft[index]);
            cardsLeft.RemoveAt(index);
        }
    }

    static void DeckNotInitializedError()
    {
        Debug.LogError("Deck not initialized: call Deck.ResetDeck before naming a card.");
    }
}
