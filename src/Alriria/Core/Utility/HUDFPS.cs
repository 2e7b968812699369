/*
 * Declares a MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Alriria.Core.Utility {
	public class HUDFPS : MonoBehaviour {
	}
}
