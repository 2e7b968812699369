namespace Alriria.Core.Utility {
	public static class GameUtilityExtension {

		/// <summary>
		/// GameUtility.changeTowards called on the current value.
		/// </summary>
		public static float changeTowards(this float current, float target, float acceleration, float timeStep)
		{
			return GameUtility.changeTowards(current, target, acceleration, timeStep);
		}
	}
}
