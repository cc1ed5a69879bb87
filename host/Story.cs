/*
 * Builds placeholder inspector data for CharacterEventManager. Fill first makes one Character per
 * CharacterEnum value, then fills the event lists: List supplies generic numbered two-line events,
 * and Fill overwrites chosen entries' text, speaker, alternate, start or end mode. The items
 * arrays must be non-empty because each character's hat, body and gear index wraps by modulo.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// CharacterEventManager's inspector data: the characters (indexed by CharacterEnum) and the event
/// lists, as long as the code indexes them, with short placeholder dialogue. Some lines carry the
/// tags the dialogue code handles ([Ror], [Rad], [BR1..4], [Ads], [Pho], [Gea], [Alt], [Hel],
/// [Rip], [End], [Slb]).
/// </summary>
static class Story
{
	/// <summary>
	/// Both charEnum and altEnum start as who, so only entries given an altEnum later differ; the
	/// start and end modes and priority 5 are shared defaults that Fill overrides per entry.
	/// </summary>
	public static CharacterEvent Event(CharacterEnum who, int number, params string[] lines)
	{
		CharacterEvent e = new CharacterEvent();
		e.charEnum = who;
		e.altEnum = who;
		e.eventNumber = number;
		e.chatList = lines;
		e.startType = SkiMode.skiToPlayer;
		e.endType = SkiMode.skiOffRight;
		e.priority = 5;
		return e;
	}

	static CharacterEvent Event(CharacterEnum who, int number)
	{
		// Number 3, for example, yields two lines naming event 3.
		return Event(who, number, "Line one of event " + number + ".", "Line two of event " + number + ".");
	}

	static List<CharacterEvent> List(CharacterEnum who, int count)
	{
		// Entry i gets eventNumber i, so indices and numbers match until Fill changes one; a count
		// of 0 gives an empty list.
		List<CharacterEvent> list = new List<CharacterEvent>();
		for (int i = 0; i < count; i++)
			list.Add(Event(who, i));
		return list;
	}

	public static void Fill(CharacterEventManager m, GameScene.Items items)
	{
		CharacterEnum[] all = (CharacterEnum[])System.Enum.GetValues(typeof(CharacterEnum));
		// A single prop prefab is made here and every character shares it as its
		// accompanyingObject.
		GameObject prop = Make.Prefab<SpriteRenderer>("Prop").gameObject;
		// Slots are filled at (int)c, so the enum's values must run from 0 without gaps, or an
		// index falls outside the array.
		m.characterDefs = new Character[all.Length];
		foreach (CharacterEnum c in all)
		{
			Character ch = new Character();
			int i = (int)c;
			// With 4 hats, value 5 wraps to hat 1; an empty array would throw on the modulo.
			ch.hat = items.hats[i % items.hats.Length];
			ch.body = items.bodies[i % items.bodies.Length];
			ch.gear = items.gear[i % items.gear.Length];
			ch.portrait = new Sprite();
			// A space goes only between a lowercase letter and the capital after it: PathMaker
			// becomes PATH MAKER, while UNAgent becomes UNAGENT.
			ch.name = Regex.Replace(c.ToString(), "([a-z])([A-Z])", "$1 $2").ToUpper();
			ch.accompanyingObject = prop;
			m.characterDefs[i] = ch;
		}

		m.pathMakerEvents = List(CharacterEnum.PathMaker, 4);
		// Entries 1 and 2 now both carry eventNumber 1, each with its own two lines.
		m.pathMakerEvents[2].eventNumber = 1;
		m.pathMakerEvents[1].chatList = new string[] { "Swipe the way you want to go.", "Pass red gates on the left." };
		m.pathMakerEvents[2].chatList = new string[] { "Drag sideways to turn.", "Pass red gates on the left." };

		m.garyPineEvents = List(CharacterEnum.GaryPine, 10);
		m.garyPineEvents[3].chatList = new string[] { "Having fun out here?", "[Ror]Would you rate the game?", "[BR1]No worries at all.", "[BR2]Maybe another time then.", "[BR3]Thanks a lot for that!" };
		m.garyPineEvents[9].chatList = new string[] { "Endless mountain is open now.", "[End]Want to try it right away?", "Have fun out there." };

		m.ChuckEvents = List(CharacterEnum.Chuck, 13);
		// Only entry 0 ends with skiThroughLevel; the rest keep skiOffRight.
		m.ChuckEvents[0].endType = SkiMode.skiThroughLevel;
		m.ChuckEvents[2].altEnum = CharacterEnum.MaskedChuck;
		m.ChuckEvents[2].chatList = new string[] { "My ride is coming now.", "[Hel]Dropped in from above!", "Line three of event 2." };

		m.AngelaWolfeEvents = List(CharacterEnum.AngelaWolfe, 11);
		m.AngelaWolfeEvents[1].altEnum = CharacterEnum.UNAgent;
		m.AngelaWolfeEvents[1].chatList = new string[] { "Someone is following me.", "[Alt]Just a routine check.", "[Alt][Alt]Something growls nearby." };

		m.SerenityEvents = List(CharacterEnum.Serenity, 8);
		m.SerenityEvents[0].startType = SkiMode.existWithObject;

		m.BarbaraEvents = List(CharacterEnum.Barbara, 10);
		m.BarbaraEvents[1].altEnum = CharacterEnum.Captive;
		m.BarbaraEvents[1].chatList = new string[] { "Let me change clothes.", "[Gea]How do I look now?" };
		// Entry 2 pairs the eatenByYeti end with a [Rip] line.
		m.BarbaraEvents[2].endType = SkiMode.eatenByYeti;
		m.BarbaraEvents[2].chatList = new string[] { "Did you hear that noise?", "[Rip]Too late for me now." };

		m.DeveloperEvents = List(CharacterEnum.Dylan, 6);
		// Even indices keep the list's own character and odd ones take the other; all six then get
		// the same branch-tagged lines, which the step after the loop replaces for entry 5.
		for (int i = 0; i < m.DeveloperEvents.Count; i++)
		{
			m.DeveloperEvents[i].charEnum = i % 2 == 0 ? CharacterEnum.Dylan : CharacterEnum.Tim;
			m.DeveloperEvents[i].chatList = new string[] { "Hi, we made this game.", "[BR1]Swipe suits you well.", "[BR2]Tapping suits you well.", "[BR3]You went with tapping.", "[BR4]You went with swiping.", "Enjoy the slopes." };
		}
		m.DeveloperEvents[5].chatList = new string[] { "Ads keep the lights on.", "[Ror]Would you rate the game?", "[BR1]No worries at all.", "[BR2]Maybe another time then.", "[BR3]Thanks a lot for that!" };

		m.BrianChanEvents = List(CharacterEnum.BrianChan, 5);
		m.YetiEvents = List(CharacterEnum.Yeti, 14);

		m.AdEvents = List(CharacterEnum.Larry, 13);
		m.AdEvents[0].charEnum = CharacterEnum.Billboard;
		m.AdEvents[1].chatList = new string[] { "[Pho]Larry here, no ads for you.", "So I came to say hello." };
		m.AdEvents[2].chatList = new string[] { "See the blimp up there?", "That is an ad, enjoy it." };
		for (int i = 3; i < m.AdEvents.Count; i++)
		{
			// Indices 3, 4, 5 and 12 keep the list's character, while 6 to 11 use PhoneWithAd, all
			// with the same [Ads] text.
			m.AdEvents[i].charEnum = i < 6 || i == 12 ? CharacterEnum.Larry : CharacterEnum.PhoneWithAd;
			m.AdEvents[i].chatList = new string[] { "A word from our sponsor.", "[Ads]Thanks for watching that." };
		}

		// Built directly rather than through List, with numbers 0 to 2; GM picks one by
		// skipEventCounter modulo the list length, so the three take turns.
		m.AdSkipEvents = new List<CharacterEvent> {
			Event(CharacterEnum.GaryPine, 0, "Stuck on this run?", "[Slb]You can skip it, dude."),
			Event(CharacterEnum.Larry, 1, "Rough run, kid.", "[Slb]Watch one ad and skip it."),
			Event(CharacterEnum.Chuck, 2, "This slope beats everyone.", "[Slb]Nobody minds if you skip it.") };
	}
}
