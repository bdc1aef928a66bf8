/*
 * Holds a module's type, connection mode and address in a WinForms tree node, exposed as XML
 * attributes so XmlSerializer can write and rebuild it. Assigning the type also sets the node's
 * visible text.
 */
using System;

using System.Windows.Forms;
using System.Xml.Serialization;
using SerialPortMC01;
namespace ModulStruct
{
    public class ModulNode : TreeNode
    {
        
        private string type; // Тип модуля ("5400")
        private ModeMC01 modeConnection;
        private byte adress; // Адрес модуля

        #region Конструктор
        public ModulNode(string type, string modeConnection, byte adress)
        {
                // Assigning through the properties keeps the constructor consistent with
                // deserialization: Type updates Text, and the mode string is parsed into ModeMC01.
                Type = type;
                ModeConnectionStr = modeConnection;
                Adress = adress;
        }
        /// <summary>
        /// XmlSerializer needs this; attributes missing from the XML keep these defaults: empty
        /// type, mode I2C1b, address 1.
        /// </summary>
        public ModulNode() //конструктор без пар-в для сериализации
        {
            Type = "";
            ModeConnection = ModeMC01.I2C1b;
            Adress = 1;
        }
        #endregion

        [XmlAttribute("type")]
        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
                // The caption follows the type, so type "5400" is displayed as "Модуль 5400".
                this.Text = "Модуль " + value;
            }
        }
        [XmlAttribute("modeConnection")]
        public string ModeConnectionStr//для сериализации
        {
            get
            {
                return this.modeConnection.ToString();
            }
            set
            {
                // Parsing ignores case, so "i2c1b" becomes I2C1b. A name that ModeMC01 does not
                // define throws ArgumentException.
                this.modeConnection = (ModeMC01)Enum.Parse(typeof(ModeMC01), value,true);
            }
        }
        /// <summary>
        /// This is the typed view of the same field that ModeConnectionStr reads and writes.
        /// </summary>
        public ModeMC01 ModeConnection
        {
            get { return modeConnection; }
            set { modeConnection = value; } 
        }
        [XmlAttribute("adress")]
        public byte Adress
        {
            get
            {
                return this.adress;
            }
            set
            {
                this.adress = value;
            }
        }

        
    }
    
}
