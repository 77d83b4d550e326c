/*
 * Declares an empty class with no members.
 */
using UnityEngine;

public class CharacterCreator_Alive
{
}
