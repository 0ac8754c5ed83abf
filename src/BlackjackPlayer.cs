/*
 * Drives one seat at the table: its hand, its chips, a small state machine and the PlayMat UI
 * under it. The table's round coroutine awaits Bet, Play and Result in turn, and each of these
 * sets curState. For a non-dealer, Bet and Play open the input box and wait until CheckBet or
 * CheckPlay sets inputFinished. The dealer skips input: it bets 0 and draws while its total is
 * below 17. Update redraws the mat every frame from the hand and curState, hiding the dealer's
 * later cards and its total until the Result state, and its chip count at all times.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackPlayer : MonoBehaviour
{
    public List<int> hand;

    public bool isDealer;

    public int chips;
    public int maxBet = 1000;
    /// <summary>
    /// The amount won or lost in Result; Bet also shows it, capped by chips, as the next round's
    /// starting value.
    /// </summary>
    private int curBet;
    /// <summary>
    /// Handshake flag: Bet and Play clear it and then wait, and CheckBet or CheckPlay sets it once
    /// the input is accepted.
    /// </summary>
    private bool inputFinished;

    private Blackjack BJ;

    private enum State
    {
        Waiting,
        Bet,
        Play,
        Result
    }

    private State curState;
    private PlayMat playMat;

    // Start is called before the first frame update
    public void Start()
    {
        hand.Clear();
        curBet = 0;
        // The single table object supplies hits, hand totals and the dealer's total.
        BJ = FindObjectOfType<Blackjack>();
        playMat = transform.GetComponentInChildren<PlayMat>();
        playMat.playerName.text = gameObject.name;
        playMat.inputField.gameObject.SetActive(false);
    }

    // Update is called once per frame
    public void Update()
    {
        //Update cards
        string cards = "Cards: ";
        for (int i = 0; i < hand.Count; i++)
        {
            // The dealer's first card is always shown and its later cards stay hidden until
            // Result; other seats show all their cards.
            if (i == 0 || !isDealer || curState == State.Result)
            {
                cards += "\n";
                cards += Deck.ConvertIndexToCard(hand[i]);
            }
            else
            {
                cards += "\n" + "hidden";
            }
        }

        // The first child of the mat's hand object holds the Text that lists the cards.
        playMat.hand.transform.GetChild(0).GetComponent<Text>().text = cards;

        //Update handval
        if (!isDealer || curState == State.Result)
        {
            playMat.handVal.text = "Hand val: " + BJ.GetHandValue(hand);
        }
        else
        {
            playMat.handVal.text = "Hand val: hidden";
        }

        //Update chips
        if (!isDealer)
        {
            playMat.chipVal.text = "Chip val: " + chips;
        }
        else
        {
            playMat.chipVal.text = "Chip val: hidden";
        }

        //Update instructions
        string instructions = "Instructions:\n";
        if (curState == State.Waiting)
        {
            instructions += "Waiting for other players...";
        }
        else if (curState == State.Bet)
        {
            instructions += "Place your bet!\n\nClick the text box below and enter in a value from 0 to 1000\n\nRemember not to bet more chips than you own!\n\nPress enter to submit your bet...";
        }
        else if (curState == State.Play)
        {
            instructions += "Remember, the goal is to get a hand value as close to 21 as possible without going over\n\nIf you'd like to draw a card, type 'HIT'\nIf you'd like to stay with your current hand, type 'STAY'";
        }
        else if (curState == State.Result)
        {
            instructions += "Calculating results...";
        }

        playMat.instructions.text = instructions;
    }

    public IEnumerator Bet()
    {
        curState = State.Bet;
        if (!isDealer)
        {
            playMat.inputField.gameObject.SetActive(true);
            playMat.inputField.contentType = InputField.ContentType.IntegerNumber;
            // Prefills the last bet, capped by the chips now held: a last bet of 300 with 200
            // chips left shows 200.
            playMat.inputField.text = Mathf.Min(curBet, chips).ToString();
            inputFinished = false;
            // Resumes only once CheckBet accepts a bet.
            yield return new WaitUntil(() => inputFinished);
            playMat.inputField.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            // The dealer stakes nothing, and its Result moves no chips.
            curBet = 0;
        }

        curState = State.Waiting;
    }

    /// <summary>
    /// Runs only during the Bet state. No number, or one below 0 or over maxBet or over chips, is
    /// not accepted; the box is reset to the largest allowed bet and the player must submit again.
    /// </summary>
    public void CheckBet()
    {
        if (curState != State.Bet)
        {
            return;
        }
        if (!int.TryParse(playMat.inputField.text, out int inputVal) || inputVal < 0 || inputVal > maxBet || inputVal > chips)
        {
            playMat.inputField.text = Mathf.Min(maxBet, chips).ToString();
            return;
        }
        else
        {
            curBet = inputVal;
            inputFinished = true;
        }
    }

    public IEnumerator Play()
    {
        curState = State.Play;
        if (!isDealer)
        {
            playMat.inputField.gameObject.SetActive(true);
            playMat.inputField.contentType = InputField.ContentType.Alphanumeric;
            playMat.inputField.text = "";
            inputFinished = false;
            // Waits here through any number of hits; CheckPlay ends the turn on "stay" or when the
            // total reaches 21 or more.
            yield return new WaitUntil(() => inputFinished);
            playMat.inputField.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            DealerPlay();
        }

        curState = State.Waiting;
    }

    public void CheckPlay()
    {
        if (curState != State.Play)
        {
            return;
        }
        string inputVal = playMat.inputField.text;
        // Case is ignored, so "Hit" and "HIT" both count.
        if (inputVal.ToLower() == "hit")
        {
            BJ.Hit(this);
            // Reaching 21 or going over ends the turn at once. Otherwise the text is left in the
            // box, so the player can submit "hit" again or type "stay".
            if (BJ.GetHandValue(hand) >= 21)
            {
                inputFinished = true;
                return;
            }
        }
        else if (inputVal.ToLower() == "stay")
        {
            inputFinished = true;
            return;
        }
        else
        {
            // Any other text is cleared and the turn goes on.
            playMat.inputField.text = "";
        }
    }

    private void DealerPlay()
    {
        // The dealer hits on 16 or less and stands on 17 or more, recursing after each card. For
        // example, 12 plus a 4 makes 16 and draws again, and a 7 then makes 23 and stops. Ace and
        // 6 stands, because the ace counts as 11.
        if (BJ.GetHandValue(hand) < 17)
        {
            BJ.Hit(this);
            DealerPlay();
        }
    }

    public IEnumerator Result()
    {
        curState = State.Result;
        int handVal = BJ.GetHandValue(hand);
        if (!isDealer)
        {
            // A tie counts as a win: only a bust or a total below the dealer's loses. So 18
            // against a dealer's 18 wins, and so does any total of 21 or less against a busted
            // dealer's 0.
            if (handVal > 21 || handVal < BJ.dealerVal)
            {
                LoseBet();
            }
            else
            {
                WinBet();
            }
        }
        else
        {
            if (handVal > 21)
            {
                // A dealer bust is stored as 0, so every non-busting player total beats it.
                BJ.dealerVal = 0;
            }
            else
            {
                BJ.dealerVal = handVal;
            }
        }

        if (isDealer)
        {
            // The longer pause keeps the dealer's revealed hand on screen, since curState is still
            // Result during the wait.
            yield return new WaitForSeconds(4);
        }
        else
        {
            yield return null;
        }
        // Returning to Waiting hides the dealer's later cards again.
        curState = State.Waiting;
    }

    void LoseBet()
    {
        // CheckBet caps the bet at the chips held, so a loss takes chips at most down to 0 when
        // they started at 0 or more.
        chips -= curBet;
    }

    void WinBet()
    {
        chips += curBet;
    }
}
