/*
 * Holds one shared game constant, a default vampire thirst of 1000.
 */
using UnityEngine;

public class DEFAULT
{
    public const int VAMPIRE_THIRST = 1000;
}
