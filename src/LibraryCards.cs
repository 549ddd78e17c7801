/*
 * Serializable owned-card entry with id and name, parsed from the own-cards reply.
 */
using System;

[Serializable]
public class LibraryCards
{
    public int id;
    public string name;
}
