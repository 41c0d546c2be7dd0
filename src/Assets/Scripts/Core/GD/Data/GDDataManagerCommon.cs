/*
 * Deserializes the worlds definition from an XML text asset under Resources into
 * GameDefinitionXML, whose Worlds list gets one WorldXML per World element.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Zalriro.GameData.Models;
using System.Collections.Generic;

namespace Zalriro.GameData
{
    #region XML Serializable

    [XmlRoot("WorldsData")]
    public class GameDefinitionXML
    {
        [XmlArray("Worlds"), XmlArrayItem("World")]
        public List<WorldXML> listWorlds;

        public static GameDefinitionXML Load(string path)
        {
            // If no text asset exists at the path, the cast yields null and reading its text then
            // throws.
            TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
            XmlSerializer xmlSer = new XmlSerializer(typeof(GameDefinitionXML));
            StringReader sReader = new StringReader(asset.text);
            XmlTextReader xTReader = new XmlTextReader(sReader);
            // A null resolver stops the reader from fetching external DTDs or entities named in
            // the asset.
            xTReader.XmlResolver = null;

            GameDefinitionXML output = (GameDefinitionXML)xmlSer.Deserialize(xTReader);
            xTReader.Close();
            sReader.Close();

            return output;
        }
    }

    #endregion
}
