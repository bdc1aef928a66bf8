using System.Xml.Serialization;
using System.Windows.Forms;

namespace ModulStruct
{
    /// <summary>
    /// Контрол дерева групп параметров модуля
    /// </summary>
    [XmlRoot(ElementName = "XMLModul")]
    public class ModulTreeView : TreeView
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ModulTreeView()
        {
        }
        /// <summary>
        /// Имя вбранной группы, если выбранный элемнт - группа.
        /// Иначе - пустая строка.
        /// </summary>
        public string SelectedGroupName
        {
            get
            {
                // Group names come only from GroupNode. Any other node type gives an empty string,
                // never null.
                if (this.SelectedNode is GroupNode)
                    return ((GroupNode)this.SelectedNode).GroupName;
                else return "";
            }
        }
        /// <summary>
        /// Вбранная группа, если выбранный элемнт - группа.
        /// Иначе - null.
        /// </summary>
        public GroupNode SelectedGroup
        {
            get
            {
                // Any node that is not a GroupNode, including no selection, gives null.
                if (this.SelectedNode is GroupNode)
                    return (GroupNode)this.SelectedNode;
                else return null;
            }
        }
    }
}
