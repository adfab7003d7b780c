/*
 * States a script runner can be in, from normal running through commands to end processing.
 */
namespace Assets._PlayerScript
{
	public enum ScriptState
	{
		E_SCRIPT_NORMAL = 0,
		E_SCRIPT_CMD,
		E_SCRIPT_MVG,
		E_SCRIPT_SLP,
		E_SCRIPT_SLP2,
		E_SCRIPT_STOP,
		E_SCRIPT_SENTAKUSHI,
		E_SCRIPT_RECRUIT,
		E_SCRIPT_CAMERA,
		E_SCRIPT_PERSONMOVE,
		E_SCRIPT_ENDPROCESS,
	}
}
