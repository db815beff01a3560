/// <summary>
/// Callback contract with two parameterless methods that an implementer receives for a lever being
/// pulled or reset.
/// </summary>
public interface ILeverListener
{
		void OnLeverPulled ();

		void OnLeverReset ();
}
