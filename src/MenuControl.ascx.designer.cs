public partial class MenuControl_MenuControl
{
    protected global::EO.Web.Menu Menu1;
}
