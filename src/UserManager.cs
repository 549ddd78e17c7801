/*
 * Serializable data shapes for server replies. LoginRoot wraps a success flag, a message and
 * LoginData, which holds the token, an encrypted id and a LoginUser. DeckData wraps a success
 * flag, a message and a list of Deck. SignInRoot carries only a name.
 */
using System;
using System.Collections.Generic;
using CCGKit;
using DeckConstruction;
using Fusion;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;

[Serializable]
public class LoginUser
{
    public int id;
    public string name;
    public string email;
    public string phoneNumber;
    public string coins;
}

[Serializable]
public class LoginData
{
    public string token;
    public string encryptedId;
    public LoginUser user;
}

[Serializable]
public class DeckData
{
    public bool success;
    public List<Deck> data;
    public string message;

}
// Root class for deserializing the entire JSON response
[Serializable]
public class LoginRoot
{
    public bool success;
    public LoginData data;
    public string msg;
}
[Serializable]
public class SignInRoot
{
    public string name;
}
