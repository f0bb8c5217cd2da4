/*
 * Loads the game's data tables from CSV files in the app's persistent data folder into public
 * static lists, one Open* method per table. Each Open* method clears or replaces its target, reads
 * the whole file through ReadFile as code page 936 text, splits it into rows on CRLF and each row
 * into fields on '|', then copies fields by position into a new struct. Row 0 is taken as a header
 * and skipped. The static constructor fixes the folder before any Open* call, and every loaded
 * value stays a string. OpenExcel reads a bundled spreadsheet for logging and builds a
 * packaged-CSV URL string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Excel;

namespace Cloud
{
    /// <summary>
    /// Static holder of the loaded tables; a table stays empty until its Open* method runs, and
    /// running it again reloads it from disk.
    /// </summary>
    public class OpenDatabase
    {
        /// <summary>
        /// Filled by OpenMonsterDatabase with only the rows whose isBoss column is exactly "0";
        /// BossData gets every other row.
        /// </summary>
        [SerializeField]
        public static List<MonsterStruct> MonsterData = new List<MonsterStruct>();//普通怪物，属性从小怪成长曲线读取
        [SerializeField]
        public static List<MonsterStruct> BossData = new List<MonsterStruct>();//难度调整表boss只能读取
        [SerializeField]
        public static List<EquipmentStruct> EquipmentData = new List<EquipmentStruct>();
        /// <summary>
        /// Replaced by a new instance on each OpenRoleAttribute call, so code still holding the old
        /// instance keeps the old values.
        /// </summary>
        public static RoleAttribute RoleAttributeData = new RoleAttribute();
        [SerializeField]
        public static List<EquipmentMould> EquipmentMouldData = new List<EquipmentMould>();
        [SerializeField]
        public static List<MonsterMould> MonsterMouldData = new List<MonsterMould>();
        public static List<DropStruct> DropData = new List<DropStruct>();
        public static List<PassiveSkillStruct> PassiveSkillData = new List<PassiveSkillStruct>();
        public static List<ConversationStruct> ConversationData = new List<ConversationStruct>();
        public static bool mark=false;

        /// <summary>
        /// Folder of every CSV read here; set once by the static constructor.
        /// </summary>
        private static string path;
        /// <summary>
        /// Runs before the first use of the class, so path is already set when any Open* method
        /// builds a file name.
        /// </summary>
        static OpenDatabase()
        {
            Debug.Log("OpenDatabase");

            SetPath();
        }

        private static void SetPath()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = Application.persistentDataPath;
            }
            else
            {
                path = Application.persistentDataPath;
            }

            Debug.Log("path:  " + path);
        }

        /// <summary>
        /// Sizes the buffer from the stream length and fills it with one Read call, then decodes
        /// the bytes with code page 936, so the CSV files must be saved in that encoding.
        /// </summary>
        private static string ReadFile(FileStream fs)
        {
            string text;
            byte[] data = new byte[fs.Length];
            fs.Read(data, 0, data.Length);

			text = System.Text.Encoding.GetEncoding(936).GetString(data);

            return (text);
        }
        /// <summary>
        /// Each data row needs at least nine fields; a shorter row throws IndexOutOfRangeException
        /// part-way through, and rows added before it stay in ConversationData.
        /// </summary>
        public static void OpenConversationDatabase()
        {
            ConversationData.Clear();
            Debug.Log("OpenConversationDatabase path:  " + path);
            FileStream fs = new FileStream(path+"/Conversation.csv", FileMode.Open);

            // CRLF holds no regex metacharacters, so Regex.Split here splits on the literal text;
            // a file with bare LF line ends stays one row.
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            // Row 0 is the header; the trailing empty piece after the final CRLF is skipped.
            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                string[] temp = lineArray[i].Split('|');

                ConversationStruct conversation;
                conversation = new ConversationStruct();
                conversation.index = temp[0];
                conversation.mazeID = temp[1];
                conversation.condition = temp[2];
                conversation.value = temp[3];
                conversation.position = temp[4];
                conversation.left = temp[5];
                conversation.right = temp[6];
                conversation.speakerName = temp[7];
                conversation.text = temp[8];



                ConversationData.Add(conversation);
            }
        }

        /// <summary>
        /// Columns 2, 4 and 6 each hold a "min,max" pair. For example "5,12" gives a min of "5" and
        /// a max of "12". A pair with no comma throws when index 1 is read.
        /// </summary>
        public static void OpenDropDatabase()
        {
            DropData.Clear();
            FileStream fs = new FileStream(path + "/DropConfig.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            // The last split piece is always dropped, so the file must end with CRLF or its final
            // data row is not loaded.
            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                string[] temp = lineArray[i].Split('|');
                DropStruct dropdata;
                dropdata = new DropStruct();
                dropdata.index = temp[0];
                dropdata.level = temp[1];
                dropdata.atkMinvalue = temp[2].Split(',')[0];
                dropdata.atkMaxvalue = temp[2].Split(',')[1];
                dropdata.atkProbability = temp[3];
                dropdata.hpMinvalue = temp[4].Split(',')[0];
                dropdata.hpMaxvalue = temp[4].Split(',')[1];
                dropdata.hpProbability = temp[5];
                dropdata.diamondMinvalue = temp[6].Split(',')[0];
                dropdata.diamondMaxvalue = temp[6].Split(',')[1];
                dropdata.diamondProbability = temp[7];

                DropData.Add(dropdata);
            }
        }

        /// <summary>
        /// Both lists are cleared first, so one call splits the whole Monster.csv into ordinary
        /// monsters and bosses.
        /// </summary>
        public static void OpenMonsterDatabase()
        {
            MonsterData.Clear();
            BossData.Clear();
            FileStream fs = new FileStream(path + "/Monster.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                MonsterStruct data;
                data = new MonsterStruct();
                string[] temp = lineArray[i].Split('|');
                data.index = temp[0];
                data.id = temp[1];
                data.name = temp[2];
                data.model = temp[3];
                data.atkPara1 = temp[4];
                data.atkPara2 = temp[5];
                data.hpPara1 = temp[6];
                data.hpPara2 = temp[7];
                data.skillMould = temp[8];
                data.passiveSkill = temp[9];
                data.isBoss = temp[10];

                // Plain string comparison: "1", "2", " 0" and an empty column all send the row to
                // BossData.
                if (data.isBoss == "0")
                {
                    MonsterData.Add(data);
                }
                else
                {
                    BossData.Add(data);
                }
            }
        }

        public static void OpenPassiveSkillDatabase()
        {
            PassiveSkillData.Clear();
            FileStream fs = new FileStream(path + "/PassiveSkill.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                PassiveSkillStruct data;
                data = new PassiveSkillStruct();
                string[] temp = lineArray[i].Split('|');

                data.index = temp[0];
                data.condition = temp[1];
                data.effect = temp[2];
                data.value = temp[3];

                PassiveSkillData.Add(data);
            }
        }
        public static void OpenEquipmentDatabase()
        {
            EquipmentData.Clear();
            Debug.Log("OpenEquipmentDatabase path:  " + path);
            FileStream fs = new FileStream(path + "/Equipment.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                EquipmentStruct data;
                data = new EquipmentStruct();
                string[] temp = lineArray[i].Split('|');

                data.index = temp[0];
                data.name = temp[1];
                data.iconPath = temp[2];
                data.quality = temp[3];
                data.salePrice = temp[4];
                data.part = temp[5];
                data.descreption = temp[6];
                data.atkParament = temp[7];
                data.hpParament = temp[8];
                data.constArgument = temp[9];
                data.passive = temp[10];
                data.passiveSkillDescription = temp[11];
                data.skillMould = temp[12];
                data.setType = temp[13];
                data.remark = temp[14];
                data.setSkill1 = temp[15];
                data.setSkillDescreption1 = temp[16];
                data.setSkill2 = temp[17];
                data.setSkillDescreption2 = temp[18];
                EquipmentData.Add(data);
            }
        }
        public static void OpenEquipmentMould()
        {
            EquipmentMouldData.Clear();
            FileStream fs = new FileStream(path + "/Equipmould.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                EquipmentMould data;
                data = new EquipmentMould();
                string[] temp = lineArray[i].Split('|');

                data.index = temp[0];
                data.level = temp[1];
                data.atk = temp[2];
                data.hp = temp[3];
                EquipmentMouldData.Add(data);
            }
        }
        public static void OpenMonsterMould()
        {
            MonsterMouldData.Clear();
            FileStream fs = new FileStream(path + "/Monstermould.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();

            for (int i = 1; i < lineArray.Length - 1; ++i)
            {
                MonsterMould data;
                data = new MonsterMould();
                string[] temp = lineArray[i].Split('|');

                data.index = temp[0];
                data.level = temp[1];
                data.atk = temp[2];
                data.hp = temp[3];
                MonsterMouldData.Add(data);
            }
        }
        /// <summary>
        /// Only the first data row is read, as seven positional fields; further rows are ignored,
        /// and a file with no data row throws.
        /// </summary>
        public static void OpenRoleAttribute()
        {
            RoleAttributeData = new RoleAttribute();
            FileStream fs = new FileStream(path + "/RoleAttribute.csv", FileMode.Open);
            string line = "\r\n";
            string[] lineArray = Regex.Split(ReadFile(fs), line);
            fs.Close();


            string[] temp = lineArray[1].Split('|');

            RoleAttributeData.atk = temp[0];
            RoleAttributeData.hp = temp[1];
            RoleAttributeData.diamond = temp[2];
            RoleAttributeData.weapon = temp[3];
            RoleAttributeData.head = temp[4];
            RoleAttributeData.body = temp[5];
            RoleAttributeData.book = temp[6];
        }
    }

    /// <summary>
    /// Opens Monster.xls from the streaming assets folder read-only, loads it as a DataSet with the
    /// Excel binary reader and logs column 0 of each row of the first sheet, skipping row 0.
    /// </summary>
    public class OpenExcel
    {
        public static void OpenMonster()
        {
            FileStream fs = File.Open(Application.streamingAssetsPath + "/Monster.xls", FileMode.Open, FileAccess.Read);

            IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fs);
            DataSet result = excelReader.AsDataSet();
            fs.Close();
            for (int i = 1, length = result.Tables[0].Rows.Count; i < length; i++)
            {
                Debug.Log(result.Tables[0].Rows[i][0]);
            }
        }
        public static string FileCSV(string _str)
        {
            string _reStr = string.Empty;

            _reStr = "jar:file://" + Application.dataPath + "!/assets/Csv/" + _str + ".csv";
            Debug.Log(_reStr);
            return _reStr;
        }

    }
}
