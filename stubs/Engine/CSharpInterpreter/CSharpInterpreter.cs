// Stand-in for CSharpInterpreter, the in-game C# console component the first scene holds; the
// client only switches it off.
using UnityEngine;

public class CSharpInterpreter : MonoBehaviour
{
}
