/*
 * Flag kinds: two colours valued 0 and 1, then finish valued 2.
 */
using UnityEngine;

public enum FlagColour
{
    red, blue, finish
}
