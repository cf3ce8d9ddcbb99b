/*
 * Web variant of the dialog creation strategy: it builds the default load context, then sets its
 * Version to LoadUtil.Version.
 */
using U2D.LoadRes;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls.Intenal;
using U2D.LoadRes.Context;

public class SgmrzWebDlgCreateStrategy : Singleton<InternalSgmrzWebDlgCreateStrategy>
{
}

public class InternalSgmrzWebDlgCreateStrategy : InternalDefaultCreateStrategy
{
    protected override LoadContext CreateDlgLoadContext(string dlgName, string url)
    {
        var ctx = base.CreateDlgLoadContext(dlgName, url);
        ctx.Version = LoadUtil.Version;
        return ctx;
    }
}
