/*
 * Records one move between slots (source and target index, card count, whether a card was flipped,
 * score change, reverse flag). MoveHistory stores these records and serializes them to JSON.
 */
using UnityEngine;

//------------------------------------------
// 移動記錄
//------------------------------------------

public class Move
{
    public int from;
    public int to;
    public int count;
    public bool flip;
    public int score;
    public bool reverse;

    public static Move CreateMove(int from, int to, int count, bool flip, int score = 0, bool reverse = false)
    {
        Move move = new Move();
        move.from = from;
        move.to = to;
        move.count = count;
        move.flip = flip;
        move.score = score;
        move.reverse = reverse;
        return move;
    }

    public override string ToString()
    {
        // The text omits count, score and reverse.
        return "Move from = " + from + ", to = " + to + ", flip = " + flip;
    }
}
