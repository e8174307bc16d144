/*
 * Declares an empty UI data class with no members.
 */
using UnityEngine;

namespace Pal
{
    public class UIData
    {
    }
}
