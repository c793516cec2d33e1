namespace Salamander.Windows.Forms
{
	/// <summary>
	/// Whether a CollapsiblePanel shows its contents or its title bar alone.
	/// </summary>
	public enum PanelState
	{
		Expanded,
		Collapsed
	}
}
