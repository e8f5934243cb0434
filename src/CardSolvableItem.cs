/*
 * Parses a string of two dash-separated integers into a card suit and rank, remapping the raw suit
 * number before casting it to the suit enum.
 */
using System;
using UnityEngine;

public class CardSolvableItem
{
	public CardBase.Suit suit;
	public int rank;

	public CardSolvableItem(string s)
	{
		var split = s.Split('-');

		int rawSuit = int.Parse(split[0]);
		int rawRank = int.Parse(split[1]);

		suit = (CardBase.Suit)TranslateSuit(rawSuit);
		rank = rawRank;
	}

	private int TranslateSuit(int s)
	{
		// Raw suits outside 0–3 keep this default of 0.
		int result = 0;
		switch (s)
		{
			case 0:result = 2;break;
			case 1:result = 1;break;
			case 2:result = 3;break;
			case 3:result = 0;break;
		}
		return result;
	}
}
