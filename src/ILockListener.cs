/// <summary>
/// Callback contract with two parameterless methods that an implementer receives for a lock opening
/// or closing.
/// </summary>
public interface ILockListener
{
		void OnLockOpened ();

		void OnLockClosed ();
}
