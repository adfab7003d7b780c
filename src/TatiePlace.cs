/*
 * Three screen positions, LEFT, RIGHT and CENTER, numbered zero to two.
 */
namespace Assets._PlayerScript
{
	public enum TatiePlace
	{
		LEFT = 0,
		RIGHT = 1,
		CENTER = 2,
	}
}
