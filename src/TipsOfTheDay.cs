/*
 * Data shapes for a tips reply: a success flag, a message and one tip with an id.
 */
using System;
using UnityEngine.Networking;

[Serializable]
    public class TipResult
    {
        public bool Success;
        public TipData data;
        public string msg;
    }
    
    [Serializable]
    public class TipData
    {
        public int id;
        public string tips;
    }
