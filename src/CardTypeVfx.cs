using System;
using System.Collections.Generic;
using UnityEngine;

// Effect prefabs by card type, then kind, then family.
[Serializable]
public class CardTypeVfx
{
    public GameObject VfxProjectileMotion;
    public List<CardKindVfx> cardKindList;
}

[Serializable]
public class CardKindVfx
{
    public List<CardFamilyVfx> cardFamilyType;
}

[Serializable]
public class CardFamilyVfx
{
    public GameObject hitVfx;
}
