using UnityEngine;

// A card in the player's hand; its BoxCollider2D makes it clickable.
[RequireComponent(typeof(BoxCollider2D))]
public class HandCard : MonoBehaviour
{
    public bool isPlayable;
    public SpriteRenderer cardSelectionSprite;
}
