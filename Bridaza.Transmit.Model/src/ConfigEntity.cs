/*
 * Carries one configuration entry as nine string properties. Each property is a plain get/set over
 * a private field, with no checking or conversion. Values that read like flags, such as Visible
 * and Editable, are kept as text, so callers decide how to parse them.
 */
namespace Bridaza.Transmit.Model
{
    public class ConfigEntity
    {
        private string orgId;

        public string OrgId
        {
            get { return orgId; }
            set { this.orgId = value; }
        }
        private string comVal;

        public string ComVal
        {
            get { return comVal; }
            set { this.comVal = value; }
        }
        private string keyCode;

        public string KeyCode
        {
            get { return keyCode; }
            set { this.keyCode = value; }
        }
        private string keyName;

        public string KeyName
        {
            get { return keyName; }
            set { this.keyName = value; }
        }
        private string visible;

        /// <summary>
        /// Stored as a string rather than a bool; nothing here limits which strings are allowed.
        /// </summary>
        public string Visible
        {
            get { return visible; }
            set { this.visible = value; }
        }
        private string type;

        public string Type
        {
            get { return type; }
            set { this.type = value; }
        }
        private string valName;

        public string ValName
        {
            get { return valName; }
            set { this.valName = value; }
        }
        private string userVal;

        public string UserVal
        {
            get { return userVal; }
            set { this.userVal = value; }
        }
        private string editable;

        /// <summary>
        /// Like Visible, any string is accepted and no default is set, so it stays null until
        /// assigned.
        /// </summary>
        public string Editable
        {
            get { return editable; }
            set { this.editable = value; }
        }
    }
}
