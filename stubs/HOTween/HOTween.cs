// Stand-in for the HOTween tweening library: only Init, since the game makes no tweens.

namespace Holoville.HOTween
{
	public class HOTween
	{
		/// <summary>
		/// Empty: unlike HOTween, sets up no tween manager.
		/// </summary>
		public static void Init(bool p_permanentInstance)
		{
		}
	}
}
