/*
 * Plain data holder with three public float fields, h, s and v, and no behaviour.
 */
namespace Beat_Hazard_XNA
{
	#region using statements

	
	#endregion


	public class Chsv
	{
		public float h;
		public float s;
		public float v;
	}
}
