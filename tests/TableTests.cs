using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TableTests
{
    static void Until(Func<bool> done)
    {
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 10000, "the table never got there");
            Engine.Frame();
        }
    }

    static BlackjackPlayer NextBox(Blackjack table)
    {
        // One frame runs first so the table reacts to the line just typed before an open box is
        // looked for; a box still open from before would otherwise be returned at once.
        Engine.Frame();
        Until(() => Table.OpenSeat(table) != null);
        return Table.OpenSeat(table);
    }

    [Fact]
    public void OpeningTheTableMarksTheDealerAndNamesEachSeat()
    {
        Blackjack table = Table.Build();
        Engine.Frame();
        Assert.True(table.Players[0].isDealer);
        Assert.False(table.Players[1].isDealer);
        Assert.Equal(52, Deck.deck.Count);
        foreach (BlackjackPlayer seat in table.Players)
        {
            Assert.Equal(seat.gameObject.name, Table.Mat(seat).playerName.text);
            Assert.False(Table.Mat(seat).inputField.gameObject.activeSelf);
            Assert.Equal("Instructions:\nWaiting for other players...", Table.Mat(seat).instructions.text);
        }
        Assert.Equal("Chip val: hidden", Table.Mat(table.Players[0]).chipVal.text);
        Assert.Equal("Chip val: 500", Table.Mat(table.Players[1]).chipVal.text);
    }

    [Fact]
    public void BetsOverTheChipsBelowZeroOrEmptyAreRefusedUntilAGoodOne()
    {
        Blackjack table = Table.Build();
        BlackjackPlayer first = table.Players[1];
        Assert.Same(first, NextBox(table));
        InputField box = Table.Mat(first).inputField;
        Table.Type(first, "501");
        // A bet over the 500 chips or below zero is refused and the box is refilled with "500".
        Assert.Equal("500", box.text);
        Table.Type(first, "-50");
        Assert.Equal("500", box.text);
        Table.Type(first, "");
        // An empty line is refused too: the same seat gets the box again.
        Assert.Same(first, NextBox(table));
        Table.Type(first, "250");
        Assert.Same(table.Players[2], NextBox(table));
    }

    [Fact]
    public void ARoundDealsPlaysAndSettlesThenTheNextStarts()
    {
        Blackjack table = Table.Build();
        BlackjackPlayer dealer = table.Players[0], first = table.Players[1], second = table.Players[2];
        Assert.Same(first, NextBox(table));
        Table.Type(first, "100");
        Assert.Same(second, NextBox(table));
        Table.Type(second, "50");
        // Dealer 10, 6; first 5, 6; second 10, 5; first hits a King; the dealer draws a 2.
        Deck.deck = new List<int> { 9, 5, 4, 18, 35, 30, 12, 1 };
        Assert.Same(first, NextBox(table));
        // Mixed case is accepted as a hit; 5 + 6 + King gives the first seat 21.
        Table.Type(first, "HiT");
        Assert.Same(second, NextBox(table));
        Assert.Equal("Cards: \nClubs:10\nhidden", Table.Cards(dealer));
        Assert.Equal("Hand val: hidden", Table.Mat(dealer).handVal.text);
        Assert.Equal("Hand val: 21", Table.Mat(first).handVal.text);
        Table.Type(second, "fold");
        // An unknown word only clears the box, and the same seat still answers with stay.
        Assert.Equal("", Table.Mat(second).inputField.text);
        Table.Type(second, "stay");
        Until(() => Table.Mat(dealer).handVal.text != "Hand val: hidden");
        Assert.Equal("Cards: \nClubs:10\nClubs:6\nClubs:2", Table.Cards(dealer));
        Assert.Equal("Hand val: 18", Table.Mat(dealer).handVal.text);

        Assert.Same(first, NextBox(table));
        // Dealer 10 + 6 + 2 = 18: the first seat's 21 wins its 100 bet, 500 + 100 = 600, and the
        // second's 10 + 5 = 15 loses 50, leaving 450.
        Assert.Equal(600, first.chips);
        Assert.Equal(450, second.chips);
        Assert.Equal("100", Table.Mat(first).inputField.text);
        // Between rounds the pack is back to 52 cards and the dealer's hand is empty.
        Assert.Equal(52, Deck.deck.Count);
        Assert.Empty(dealer.hand);
    }

    [Fact]
    public void ABustLosesAndABustDealerLetsEveryOtherHandWin()
    {
        Blackjack table = Table.Build();
        BlackjackPlayer first = table.Players[1], second = table.Players[2];
        NextBox(table);
        Table.Type(first, "500");
        NextBox(table);
        Table.Type(second, "100");
        // Dealer 10, 6; first King, 2; second 4, 5; first hits a 3, then a King; the dealer draws a Queen.
        Deck.deck = new List<int> { 9, 5, 12, 1, 3, 4, 2, 25, 11 };
        Assert.Same(first, NextBox(table));
        Table.Type(first, "hit");
        Assert.Same(first, NextBox(table));
        Table.Type(first, "hit");
        Assert.Same(second, NextBox(table));
        Table.Type(second, "STAY");

        Assert.Same(first, NextBox(table));
        Assert.Equal(0, table.dealerVal);
        // The first seat's 10 + 2 + 3 + 10 = 25 is a bust and loses all 500 even though the
        // dealer's 16 + 10 = 26 also busts; the second's 9 wins 100.
        Assert.Equal(0, first.chips);
        Assert.Equal(600, second.chips);
        Assert.Equal("0", Table.Mat(first).inputField.text);
    }
}
