/*
 * Serializable shape holding a user's points count.
 */
using System;

[Serializable]
public class UserDetail
{
    public int points;
}
