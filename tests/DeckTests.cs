/*
 * Checks the static Deck and the table's hand sums: a reset holds cards 0 to 51 once each, a draw
 * takes the front card and gives -1 on an empty pack, indices name as suit and value, a refill
 * leaves out cards held in hands, and aces count as 11 or 1. Deck is shared static state, so the
 * assembly runs tests one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DeckTests
{
    [Fact]
    public void ResetHoldsEveryCardOnceAndDrawsFromTheFront()
    {
        Deck.ResetDeck();
        Assert.Equal(Enumerable.Range(0, 52), Deck.deck.OrderBy(card => card));
        int front = Deck.deck[0];
        Assert.Equal(front, Deck.DrawCard());
        Assert.Equal(51, Deck.deck.Count);
        Deck.deck.Clear();
        Assert.Equal(-1, Deck.DrawCard());
    }

    [Fact]
    public void NamesCardsAsSuitAndValue()
    {
        Deck.ResetDeck();
        Assert.Equal("Hearts:2", Deck.ConvertIndexToCard(27));
        Assert.Equal("N/A", Deck.ConvertIndexToCard(52));
    }

    [Fact]
    public void NamingACardBeforeTheDeckIsMadeReportsTheError()
    {
        // Clears the private initialized flag by reflection, and swaps Console.Error for a
        // StringWriter, restored in finally so later tests still write to the real error stream.
        typeof(Deck).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        TextWriter console = System.Console.Error;
        StringWriter errors = new StringWriter();
        System.Console.SetError(errors);
        try
        {
            Assert.Equal("N/A", Deck.ConvertIndexToCard(0));
        }
        finally
        {
            System.Console.SetError(console);
        }
        Assert.Contains("Deck not initialized", errors.ToString());
    }

    [Fact]
    public void DrawOnAnEmptyPackRefillsItWithNoCardThatAHandHolds()
    {
        Blackjack table = Table.Build();
        Deck.ResetDeck();
        table.Players[0].hand.AddRange(new int[] { 0, 1 });
        table.Players[1].hand.AddRange(new int[] { 2, 3, 4 });
        Deck.deck.Clear();
        int drawn = table.Draw();
        List<int> unseen = new List<int>(Deck.deck) { drawn };
        // Hands hold 0 to 4, so the refilled pack plus the drawn card must be exactly the 47 cards
        // 5 to 51.
        Assert.Equal(Enumerable.Range(5, 47), unseen.OrderBy(card => card));
    }

    // Card indices: Clubs 0..12, Diamonds 13..25, Hearts 26..38, Spades 39..51, Ace first.
    [Theory]
    [InlineData(25, 12, 11, 4)]
    [InlineData(21, 0, 13, 8)]
    [InlineData(12, 0, 13, 9)]
    public void HandValueCountsFacesAsTenAndEachAceAsElevenOrOne(int expected, params int[] hand)
    {
        // King, Queen and 5 give 10 + 10 + 5 = 25; two aces and a 9 give 11 + 1 + 9 = 21; two aces
        // and a 10 must drop both aces to 1, giving 12.
        Deck.ResetDeck();
        Blackjack table = Table.Build();
        Assert.Equal(expected, table.GetHandValue(new List<int>(hand)));
    }
}
