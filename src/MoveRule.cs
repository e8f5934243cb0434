/*
 * Finds where a card or group of cards may go. Every check tests only the group's first card,
 * skips the slot it came from and takes the first candidate whose CanDropCard accepts it. Site
 * lists are checked before anchor lists. Which site list is used depends on screen orientation or
 * on the _row variant called. On success the chosen slot is written to targetSlot and true is
 * returned; on failure targetSlot is left unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------
// 玩法规则
// 每定義一種穿牌的方法，返回能否穿上牌
//------------------------------------------

public class MoveRule : Singleton<MoveRule>
{
    public MoveRule()
    {

    }
    
    //---------------------------------------------
    // 判斷釋放任意卡片的位置合法性
    //---------------------------------------------

    public bool Release(List<CardBase> cardList, ref CardSlot targetSlot)
    {
        // An empty group never has a target.
        if (cardList.Count == 0)
        {
            return false;
        }

        // Only the two portrait values use cardSiteList; any other orientation uses
        // cardSiteList_row. Both branches use the same anchor list.
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            List<CardSite> cardSiteList = GameControl.gameControl.cardSiteList;
            CardBase card = cardList[0];
            // The source slot is taken from the card itself, so the dragged group is never dropped
            // back where it started.
            CardSlot sourceSlot = card.GetSourceSlot();
            foreach (CardSite site in cardSiteList)
            {
                // A drop needs the card to overlap the site as well as be accepted, so only the
                // slot under the card can be chosen.
                if (!sourceSlot.EqualTo(site) && site.IsOverlap(card) && site.CanDropCard(card))
                {
                    targetSlot = site;
                    return true;
                }
            }

            List<CardAnchor> cardAnchorList = GameControl.gameControl.cardAnchorList;
            foreach (CardAnchor anchor in cardAnchorList)
            {
                if (!sourceSlot.EqualTo(anchor) && anchor.IsOverlap(card) && anchor.CanDropCard(card))
                {
                    targetSlot = anchor;
                    return true;
                }
            }
        }
        else
        {
            List<CardSite> cardSiteList = GameControl.gameControl.cardSiteList_row;
            CardBase card = cardList[0];
            CardSlot sourceSlot = card.GetSourceSlot();
            foreach (CardSite site in cardSiteList)
            {
                if (!sourceSlot.EqualTo(site) && site.IsOverlap(card) && site.CanDropCard(card))
                {
                    targetSlot = site;
                    return true;
                }
            }

            List<CardAnchor> cardAnchorList = GameControl.gameControl.cardAnchorList;
            foreach (CardAnchor anchor in cardAnchorList)
            {
                if (!sourceSlot.EqualTo(anchor) && anchor.IsOverlap(card) && anchor.CanDropCard(card))
                {
                    targetSlot = anchor;
                    return true;
                }
            }
        }


        return false;
    }

    //---------------------------------------------
    // 判斷任意卡片智能移動的位置合法性
    //---------------------------------------------

    public bool SmartMoveSite(CardBase card, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        // Unlike Release this needs no overlap and checks only sites from cardSiteList, never
        // anchors.
        CardBase sourceCard = card;
        foreach (CardSite site in GameControl.gameControl.cardSiteList)
        {
            if (!sourceSlot.EqualTo(site) && site.CanDropCard(sourceCard))
            {
                targetSlot = site;

                return true;
            }
        }
        return false;
    }

    public bool SmartMoveSite_row(CardBase card, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        CardBase sourceCard = card;
        // The same search as SmartMoveSite, over the landscape site list.
        foreach (CardSite site in GameControl.gameControl.cardSiteList_row)
        {
            if (!sourceSlot.EqualTo(site) && site.CanDropCard(sourceCard))
            {
                targetSlot = site;

                return true;
            }
        }
        return false;
    }

    public bool SmartMove(List<CardBase> cardList, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        if (cardList.Count == 0)
        {
            return false;
        }
        CardBase sourceCard = cardList[0];
        
        // Sites are tried only for a single card, so a group of two or more can only go to an
        // anchor.
        if (cardList.Count == 1 && GameControl.gameControl != null)
        {
            foreach (CardSite site in GameControl.gameControl.cardSiteList)
            {
                if (!sourceSlot.EqualTo(site) && site.CanDropCard(sourceCard))
                {
                    targetSlot = site;
                    return true;
                }
            }
        }

        // With no GameControl this falls through to false.
        if (GameControl.gameControl != null)
        {
            foreach (CardAnchor anchor in GameControl.gameControl.cardAnchorList)
            {
                if (!sourceSlot.EqualTo(anchor) && anchor.CanDropCard(sourceCard))
                {
                    targetSlot = anchor;
                    return true;
                }
            }
        }

        return false;
    }

    public bool SmartMove_row(List<CardBase> cardList, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        if (cardList.Count == 0)
        {
            return false;
        }
        CardBase sourceCard = cardList[0];

        // The same rules as SmartMove, except that sites come from cardSiteList_row.
        if (cardList.Count == 1 && GameControl.gameControl != null)
        {
            foreach (CardSite site in GameControl.gameControl.cardSiteList_row)
            {
                if (!sourceSlot.EqualTo(site) && site.CanDropCard(sourceCard))
                {
                    targetSlot = site;
                    return true;
                }
            }
        }

        if (GameControl.gameControl != null)
        {
            foreach (CardAnchor anchor in GameControl.gameControl.cardAnchorList)
            {
                if (!sourceSlot.EqualTo(anchor) && anchor.CanDropCard(sourceCard))
                {
                    targetSlot = anchor;
                    return true;
                }
            }
        }

        return false;
    }

    public bool SmartVideoMove(List<CardBase> cardList, CardSlot sourceSlot, ref CardSlot targetSlot)
    {
        if (cardList.Count == 0)
        {
            return false;
        }
        CardBase sourceCard = cardList[0];

        // Only single cards are moved here, and only to sites; anchors are never tried.
        if (cardList.Count == 1 && GameControl.gameControl != null)
        {
            bool portrait = Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
            // The site list is chosen by orientation as in Release, so portrait uses cardSiteList
            // and anything else cardSiteList_row.
            foreach (CardSite site in portrait ? GameControl.gameControl.cardSiteList : GameControl.gameControl.cardSiteList_row)
            {
                if (!sourceSlot.EqualTo(site) && site.CanDropCard(sourceCard))
                {
                    targetSlot = site;
                    return true;
                }
            }
        }
        return false;
    }
}
