/*
 * Predicate is a callback with no parameters that returns a bool.
 */
using UnityEngine;

public delegate bool Predicate();
