/*
 * Easer takes a float t and returns an eased float.
 */
using UnityEngine;


public delegate float Easer (float t);
