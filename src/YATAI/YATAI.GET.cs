/*
 * Static shortcuts that return the CoreGame, TableManager and DataManager singletons, so callers
 * can write GET.TABLE().
 */
namespace YATAI
{
    public class GET
    {
        public static CoreGame COREGAME()
        {
            return CoreGame.GetInstance();
        }

        public static TableManager TABLE()
        {
            return TableManager.GetInstance();
        }

        public static DataManager DATA()
        {
            return DataManager.GetInstance();
        }
    }
}
