 
 /*
  * Supplies the theme name, which is fixed to "Black" here.
  */
 namespace KnowledgeBase
{ public class ConfigManage
    {
        public static string CurrentTheme { get { return "Black"; } }
    }
}
