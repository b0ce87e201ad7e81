/*
 * Declares an empty internal class with no members or behaviour.
 */
using UnityEngine;

namespace Assets.Script.PCScript.ZF
{
    class RenderButtonNode
    {
    }
}
