/*
 * Empty Unity PropertyAttribute subclass that adds no members of its own.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute
{
}
