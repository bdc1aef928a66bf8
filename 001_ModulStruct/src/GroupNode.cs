using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using SerialPortMC01;

namespace ModulStruct
{
    /// <summary>
    /// Класс группы параметров
    /// </summary>
    public class GroupNode : TreeNode
    {
        /// <summary>
        /// Имя группы
        /// </summary>
        private string groupName;
        /// <summary>
        /// Список параметров
        /// </summary>
        private List<ParamListViewItem> paramList;
        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="groupName">Имя группы</param>
        public GroupNode(string groupName):base()
        {
            // The list is created before GroupName is set, so the instance is complete before any
            // caller sees it.
            paramList = new List<ParamListViewItem>() ;
            GroupName = groupName;
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        public GroupNode()
            : this("")
        {
        }

        #region Свойства XML-сериализации
        /// <summary>
        /// Имя группы
        /// </summary>
        [XmlAttribute(AttributeName="name")]
        public string GroupName
        {
            set
            {
                groupName = value;
                // Setting the name also changes the tree label, so the two always match.
                this.Text = value;
            }
            get
            {
                return groupName;
            }
        }
        /// <summary>
        /// Список параметров
        /// </summary>
        [XmlArray("params")]  //для изв-ия уровней в xml
        [XmlArrayItem("paramUint32", typeof(ParamUint32)),
        XmlArrayItem("paramString", typeof (ParamString)),
        XmlArrayItem("paramCommand", typeof(ParamCommand)),
        XmlArrayItem("paramEnum", typeof(ParamEnum)),
        XmlArrayItem("paramFloat24", typeof(ParamFloat24)),
        XmlArrayItem("paramFloat32", typeof(ParamFloat32)),
        XmlArrayItem("paramInt16", typeof(ParamInt16)),
        XmlArrayItem("paramInt32", typeof(ParamInt32)),
        XmlArrayItem("paramInt8", typeof(ParamInt8)),
        XmlArrayItem("paramUint16", typeof(ParamUint16)),
        XmlArrayItem("paramUint8", typeof(ParamUint8))]
        public List<ParamListViewItem> ParamList
        {
            // Deserialization may replace the whole list. AddParam then adds to the replacement.
            set
            {
                paramList = value;
            }
            get
            {
                return paramList;
            }
        }
        #endregion
        
        /// <summary>
        /// Добавляет параметр в группу
        /// </summary>
        /// <param name="param">Параметр</param>
        public void AddParam(ParamListViewItem param)
        {
            paramList.Add(param);
        }

        /// <summary>
        /// Отправляет на чтение все параметры модуля
        /// </summary>
        /// <param name="RecieveEnd">Функция обратного вызова при окончании обработки пакета</param>
        public void ReadAll(DoComplite RecieveEnd)
        {
            // A command sends nothing on Read, so the callback goes to the last other parameter.
            int last = ParamList.FindLastIndex(delegate(ParamListViewItem param) { return !(param is ParamCommand); });
            for (int i = 0; i < ParamList.Count; i++)
            {
                // Only that parameter's packet gets the callback. The callback therefore marks
                // the end of the group only if the port processes packets in the order they were
                // added.
                if (i != last)
                    ParamList[i].Read();
                else
                    ParamList[i].Read(RecieveEnd);
            }
            // With no such parameter there is nothing to wait for.
            if ((last == -1) && (RecieveEnd != null))
                RecieveEnd();
        }
    }
}
