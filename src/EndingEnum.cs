/*
 * Three endings, implicitly 0 to 2; reordering them changes their numbers.
 */
using UnityEngine;

public enum EndingEnum
{
    Bear, Heli, Yeti
}
