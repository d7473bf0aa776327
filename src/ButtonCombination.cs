using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class ButtonCombination
{
    public int buttonID;
    public string pedalName;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        // Mixes the same two fields that Equals compares, so equal combinations get equal hashes;
        // buttonID is shifted left by 2 first, for example 3 becomes 12, before the XOR.
        return pedalName.GetHashCode() ^ (buttonID.GetHashCode() << 2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool Equals(object other)
    {
        // Objects of any other type, and null, are unequal; a matching object goes on to the typed
        // overload.
        if (!(other is ButtonCombination))
        {
            return false;
        }

        return Equals((ButtonCombination)other);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(ButtonCombination other)
    {
        return pedalName == other.pedalName &&
               buttonID == other.buttonID;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator == (ButtonCombination lhs, ButtonCombination rhs)
    {
        // The same instance, or both sides null, counts as equal.
        if (ReferenceEquals(lhs, rhs))
        {
            return true;
        }

        // Only one side can be null here, so the two differ.
        if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
        {
            return false;
        }

        return lhs.pedalName == rhs.pedalName &&
               lhs.buttonID == rhs.buttonID;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(ButtonCombination lhs, ButtonCombination rhs)
    {
        // Defined as the negation of == so the two operators never disagree.
        return !(lhs == rhs);
    }
}
