/*
 * Parses one text line into card groups: it splits on '|' into slots, then splits each trimmed
 * slot on spaces into CardSolvableItem entries, giving one list per slot in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardSolvableRound
{
    public List<List<CardSolvableItem>> cardList = new List<List<CardSolvableItem>>();
    public CardSolvableRound(string line)
    {
        var slots = line.Split(new[] { '|' });
        foreach (var slot in slots)
        {
            var str = slot.Trim();

            var one = new List<CardSolvableItem>();
            var cards = str.Split(new[] { ' ' });
            foreach (var card in cards)
            {
                // Empty tokens from repeated spaces are skipped, but an empty slot still adds an
                // empty list, so "a | | b" yields three lists with sizes 1, 0 and 1.
                if (!string.IsNullOrEmpty(card))
                {
                    one.Add(new CardSolvableItem(card));
                }
            }

            cardList.Add(one);
        }
    }
}
