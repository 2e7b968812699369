using UnityEngine;

namespace Alriria.Core.Utility {
	public class GameUtility {

		public GameUtility() {
		}
		
		/// <summary>
		/// Steps current toward target without passing it. For example, 0.9 toward 1 with a step of
		/// 0.2 returns 1, not 1.1.
		/// </summary>
		public static float changeTowards(float current, float target, float acceleration, float timeStep)
		{
			if (current == target)
			{
				return current;
			}
			
			float sign = Mathf.Sign(target - current);
			
			current += acceleration * timeStep * sign;
			
			return (sign == Mathf.Sign (target - current)) ? current : target;
		}

		//This function will return the value in inch to pixel dynamically for the smart performance on scaling
		public static float inchToPixel(float inch){
			// Uses 200 when Screen.dpi reports 0 because it is unknown.
			return (Screen.dpi > 0.0f ? Screen.dpi : 200.0f) * inch;
		}
		
		public static Vector2 cross(Vector2 a, float s){
			return new Vector2(s * a.y, -s * a.x);
		}
		
		/// <summary>
		/// Gives the z component of the 2D cross product.
		/// </summary>
		public static float cross(Vector2 a, Vector2 b){
			return a.x * b.y - a.y * b.x;
		}
	}
}
