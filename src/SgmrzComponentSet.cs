/// <summary>
/// Registers a factory under ObjectDrag's full type name that builds an ObjectDrag from a name and
/// a parent.
/// </summary>
internal class SgmrzComponentSet : U2D.ViewModel.Dlgs.Ctrls.ComponentSet
{
	public SgmrzComponentSet()
	{
		RegisterComponent(typeof(ObjectDrag).FullName, CreateObjectDrag);
	}

	private U2D.ViewModel.Dlgs.Ctrls.CmdTarget CreateObjectDrag(string name, U2D.ViewModel.Dlgs.Ctrls.CmdTarget parent)
	{
		return new ObjectDrag(name, parent);
	}
}
