/*
 * Static handle to the last-awakened instance and its player creature HandCard list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemsGenerator : MonoBehaviour
{
    public static ItemsGenerator instance;

    public List<HandCard> playerCreatureCards;

    private void Awake()
    {
        instance = this;
    }
}
