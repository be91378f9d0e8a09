/*
 * Empty abstract MonoBehaviour that gives console components a shared base type.
 */
using UnityEngine;

namespace DevCon
{
	public abstract class ConsoleBase : MonoBehaviour { }
}
