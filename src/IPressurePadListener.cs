/// <summary>
/// Callback contract with two parameterless methods that an implementer receives when pressure is
/// applied or released.
/// </summary>
public interface IPressurePadListener
{
		void OnPressure ();

		void OnRelease ();
}
