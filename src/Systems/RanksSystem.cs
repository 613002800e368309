/*
 * Defines a rank, made of a name, a plain sprite, a bordered sprite and a point threshold, plus a
 * component that holds the editable list of ranks. Nothing here orders or looks up the ranks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    [Serializable]
    public class Rank
    {
        public Sprite sprite;  
        public Sprite spriteWithBorder;
        
        public string name              = "Good boi";
        public int pointsToUnlock       = 10;
    }
    
    public class RanksDatabase : MonoBehaviour
    {
        public List<Rank> ranks = new List<Rank>();
    }
}
