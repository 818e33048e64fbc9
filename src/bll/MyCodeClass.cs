/*
 * Holds one reference code snippet as four string properties over private fields that start empty,
 * so getters return empty rather than null until a caller assigns null.
 */
namespace GALMEREX.bll
{
    /// <summary> 
    /// 参考代码。
    /// </summary>
    public class MyCodeClass
    {
        private string name = string.Empty;
        private string value = string.Empty;
        private string explanation = string.Empty;
        private string typename = string.Empty;


        public string Name
        {
            set { name = value; }
            get { return name; }
        }
        public string Value
        {
            // The setter's implicit parameter shadows the field, hence this.value; in the getter,
            // which has no parameter, the bare value is the field.
            set { this.value = value; }
            get { return value; }
        }

        public string Explanation
        {
            set { this.explanation = value; }
            get { return explanation; }
        }
        public string Typename
        {
            set { this.typename = value; }
            get { return typename; }
        }
    }


}
