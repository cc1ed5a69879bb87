/*
 * Serializable data for one scripted character event: the character and an alternate, an event
 * number, chat lines, start and end ski modes with the end defaulting to skiOffRight, and a
 * priority that defaults to 5.
 */
using System;

[Serializable]
public class CharacterEvent 
{
	public CharacterEnum charEnum;
    public CharacterEnum altEnum;
	public int eventNumber;
	public string[] chatList;
	public SkiMode startType;
	public SkiMode endType = SkiMode.skiOffRight;
    public int priority = 5;
}
