/*
 * Keeps the game's move list as an undo stack of Move records. Add first adds scoring from Stats
 * to each record, based on its source and target slot indices and its flip flag, then counts a
 * move and pushes the record. Pop removes the newest record and also counts a move. The list can
 * be saved to a JSON string and restored from one.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class MoveHistory : Singleton<MoveHistory>
{
    protected List<Move> moveList = new List<Move>();

    public string saveDataName { get { return "MoveHistory"; } }

    //------------------------------------------
    // 序列化成Json
    //------------------------------------------

    public string ToJsonString()
    {
        // Each Move's public fields go into the JSON, including the score that Add has added.
        return JsonConvert.SerializeObject(moveList);
    }

    //------------------------------------------
    // 從Json反序列化
    //------------------------------------------

    public void FromJsonString(string data)
    {
        moveList.Clear();
        // The list is replaced by the deserialized one, so any earlier reference from Get no
        // longer sees later changes.
        moveList = JsonConvert.DeserializeObject<List<Move>>(data);
    }

    //------------------------------------------
    // 返回移動歷史記錄
    //------------------------------------------

    public List<Move> Get()
    {
        // This is the live list, not a copy; changing it changes the history.
        return moveList;
    }

    //------------------------------------------
    // 添加移動記錄
    //------------------------------------------

    public void Add(Move move)
    {
        // 移動到橫放一把的得分, [X]行[X]列[X]桌
        if (move.to == 0
            || move.to == 1
            || move.to == 2
            || move.to == 3
            || move.to == 6
            || move.to == 7
            || move.to == 8
            || move.to == 9
            )
        {
            move.score += Stats.Instance.Move2Site();
        }

        // 從橫放一把中移除得分, [X]行[X]列[X]桌
        if (move.from == 0
            || move.from == 1
            || move.from == 2
            || move.from == 3
            || move.from == 6
            || move.from == 7
            || move.from == 8
            || move.from == 9
            )
        {
            move.score += Stats.Instance.MoveOutSite();
        }

        // 翻牌得分
        if (move.flip)
        {
            move.score += Stats.Instance.FlipCard();
        }

        // 從牌堆或垃圾堆抽取得分
        if (move.from == 5 || move.from == 11)
        {
            move.score += Stats.Instance.DrawCard();
        }

        // The move is counted before it is pushed, and every Add counts, whatever score it got.
        Stats.Instance.AddMoves();
        moveList.Add(move);
    }

    //------------------------------------------
    // 彈出最后一次移動記錄
    //------------------------------------------

    public Move Pop()
    {
        // An empty history returns null and does not count a move.
        if (moveList.Count == 0)
        {
            return null;
        }

        // Undo also counts as a move, so an Add followed by a Pop adds 2 to the count.
        Stats.Instance.AddMoves();
        Move lastMove = moveList[moveList.Count - 1];
        moveList.RemoveAt(moveList.Count - 1);
        return lastMove;
    }

    //------------------------------------------
    // 移動記錄總數
    //------------------------------------------

    public int Count()
    {
        return moveList.Count;
    }

    //------------------------------------------
    // 清除歷史紀錄
    //------------------------------------------

    public void Clear()
    {
        moveList.Clear();
    }
}
