// Stand-in for the DevExpress WinForms library (skinning entry points), written for this project.
// The program runs on plain Windows Forms look and feel, so these calls do nothing.

namespace DevExpress.Skins
{
    public static class SkinManager
    {
        public static void EnableFormSkins() { }
    }
}

namespace DevExpress.UserSkins
{
    public static class BonusSkins
    {
        public static void Register() { }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public void SetSkinStyle(string skinName) { }
    }
}
