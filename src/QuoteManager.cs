/*
 * Data shapes for a quote reply: a success flag, a message and one quote with an id.
 */
using System;
using UnityEngine.Networking;

[Serializable]
    public class QuoteData
    { 
        public int id;
        public string quote;
    }
    public class QuoteResult
    {
        public bool Success;
        public QuoteData data;
    
        public string msg;
    }
