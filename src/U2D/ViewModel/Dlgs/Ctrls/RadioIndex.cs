namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// Radio 在 GroupBox 中的序号；RADIO_INDEX_NONE 表示没有序号（未选中）。
	/// </summary>
	public enum RadioIndex
	{
		RADIO_INDEX_NONE = -1
	}
}
