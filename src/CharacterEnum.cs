/*
 * Twenty-five characters, implicitly numbered 0 to 24; inserting a name shifts every later number.
 */
using UnityEngine;

[System.Serializable]
public enum CharacterEnum
{
    PathMaker, GaryPine, Chuck, AngelaWolfe, Serenity, Barbara, God, Letter, Dylan, Tim, Paul, Phone, PhoneRateMe, MaskedChuck, Captive, Yeti, Radio, Larry, Billboard, Gravestone, BrianChan, UNAgent, PhoneWithAd, YouWithTail, Welvera
}
