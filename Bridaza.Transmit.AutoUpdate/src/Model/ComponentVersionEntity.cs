/*
 * Carries one added or changed component from the remote list: ModifyMark says ADD or MODIFY,
 * FileNoteMess holds the remote FileItem node, and DirPath holds its ChildDir text, which is
 * prefixed directly onto file names.
 */
using System.Xml;

namespace Bridaza.Transmit.AutoUpdate.Model
{
    internal class ComponentVersionEntity
    {
        //修改标志
        private EnumModifyMark _modifyMark;
        //xml
        private XmlNode _fileNoteMess;
        private string _DirPath;

        public EnumModifyMark ModifyMark
        {
            get { return this._modifyMark; }
            set { this._modifyMark = value; }
        }

        public XmlNode FileNoteMess
        {
            get { return this._fileNoteMess; }
            set { this._fileNoteMess = value; }
        }

        public string DirPath
        {
            get { return this._DirPath; }
            set { this._DirPath = value; }
        }
    }
}
