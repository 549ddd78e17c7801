/*
 * Data shapes for a version reply. GetVersion wraps a success flag, a message and VesrionData,
 * which lists Version entries with maintenance and forced-update flags, plus a UTC time.
 */
using System;
using System.Collections.Generic;

    [System.Serializable]
    public class VesrionData
    {
        public List<Version> version;
        public DateTime utcTime;
    }

    [System.Serializable]
    public class GetVersion
    {
        public bool success;
        public VesrionData data;
        public string msg;
        
    }
    [System.Serializable]
    public class Version
    {
        public int id;
        public string name;
        public bool forceUpdateRestricted;
        public bool isMaintenance;

    }
