/*
 * Parses a comma-separated text table into rows of typed cells, answers lookups and edits on those
 * rows, and writes the table back to disk. ReadContent, Read and ReadResources turn their source
 * into lines and pass them to Parse. Parse builds the reader from the three header lines through
 * ReadCSVHeader and the constructor, converts each data cell with TypeReflection.TryConvert by its
 * declared type name, and stores the row through AddRow. The store chosen at construction, a list
 * or a dictionary, decides which one every later getter, setter, ForEachRows, Clear and Write
 * reads.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

namespace Valmevia
{
    /// <summary>
    /// Table loaded from a comma-separated text: line 0 holds field names, line 1 field type names,
    /// line 2 primary-key flags, and every later line is one record. Rows live in a list when no
    /// key (or more than two) is flagged, otherwise in a dictionary keyed by the key value(s).
    /// </summary>
    public class CSVReader
    {
        #region Const Fields
        /// <summary>
        /// A column is a key column only when its cell on the flag line equals this string exactly,
        /// with case-sensitive comparison.
        /// </summary>
        private const string kPrimaryKeyFlag = "primary";
        private const char kColumnSeparator = ',';
        private const char kTransferred = '\\';
        /// <summary>
        /// Parse tests this prefix before splitting, so a comment line must start with it at its
        /// very first character.
        /// </summary>
        private const string kComment = "//";
        #endregion

        #region Private Fields
        private readonly string fileName;
        private readonly string[] fieldNames;
        private readonly string[] fieldTypeNames;
        private readonly string[] primaryKeyStrings;
        /// <summary>
        /// Positions of the flagged key columns, in column order; this stays null when no column is
        /// flagged or when more than two are.
        /// </summary>
        private readonly int[] primaryKeyIndexes;
        /// <summary>
        /// Names of the key columns, in the same order as primaryKeyIndexes; null for a keyless
        /// table.
        /// </summary>
        private readonly string[] primaryKeys;

        private PrimaryKeyType primaryType;
        /// <summary>
        /// A single-key table is keyed by the key cell's value itself, and a double-key table by a
        /// KeyValuePair&lt;object, object&gt; of the two key cells.
        /// </summary>
        private readonly Dictionary<object, object[]> dsWithPrimaryKey;
        /// <summary>
        /// Used only when no key column (or more than two) is flagged; exactly one of the two
        /// stores is non-null after construction.
        /// </summary>
        private readonly List<object[]> dsNoPrimaryKey;
        #endregion

        #region Constructor
        /// <summary>
        /// capacity is the total line count, including the three header lines, so the store is
        /// created somewhat larger than the number of records.
        /// </summary>
        private CSVReader(string fileName, string[] fieldNames, string[] fieldTypeNames, string[] primaryKeyStrings, int capacity)
        {
            this.fileName = fileName;
            this.fieldNames = fieldNames;
            this.fieldTypeNames = fieldTypeNames;

            //Primary Key.
            this.primaryKeyStrings = primaryKeyStrings;

            //Datasource.
            dsNoPrimaryKey = null;
            dsWithPrimaryKey = null;

            int fieldLength = fieldNames.Length;
            if (primaryKeyStrings != null)
            {
                List<int> indexes = new List<int>(2);
                for (int i = 0; i < fieldLength; i++)
                {
                    // The flag line may be shorter than the header, and missing trailing flags
                    // mean "not a key". For example, with five fields and a flag line of just
                    // "primary", only column 0 is checked.
                    if (primaryKeyStrings.Length <= i)
                        break;

                    //If current string is primary string, record it's index.
                    if (kPrimaryKeyFlag.Equals(primaryKeyStrings[i]))
                        indexes.Add(i);
                }

                // Three or more flagged columns are logged, and the table is then read as one
                // without a key, so every row is kept in the list.
                if (indexes.Count > 2)
                {
                    Debuger.LogErrorFormat("[CSVReader]More than 2 primary key is not support. Count {0})", indexes.Count);
                }
                else if (indexes.Count > 0)
                    primaryKeyIndexes = indexes.ToArray();
            }

            // The enum is cast straight from the number of key columns, so 0, 1 and 2 map to no,
            // single and double key.
            primaryType = (PrimaryKeyType)(primaryKeyIndexes == null ? 0 : primaryKeyIndexes.Length);
            // primaryKeyIndexes is only assigned for one or two flags, so primaryType is always
            // one of the three cases below.
            switch (primaryType)
            {
                case PrimaryKeyType.NoPrimaryKey:
                    dsNoPrimaryKey = new List<object[]>(capacity);
                    primaryKeys = null;
                    break;
                case PrimaryKeyType.SinglePrimaryKey:
                    dsWithPrimaryKey = new Dictionary<object, object[]>(capacity);
                    primaryKeys = new string[] { fieldNames[primaryKeyIndexes[0]] };
                    break;
                case PrimaryKeyType.DoublePrimaryKey:
                    dsWithPrimaryKey = new Dictionary<object, object[]>(capacity);
                    primaryKeys = new string[] { fieldNames[primaryKeyIndexes[0]], fieldNames[primaryKeyIndexes[1]] };
                    break;
            }
        }
        #endregion

        #region Properties
        public PrimaryKeyType PrimaryType
        {
            get { return primaryType; }
        }

        public int PrimaryCount
        {
            get { return (int)primaryType; }
        }

        public string[] PrimaryKeys
        {
            get { return primaryKeys; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// In a keyed table, a row that repeats an earlier key replaces it, and rows whose key cell
        /// is null are never stored, so Count can be lower than the number of data lines.
        /// </summary>
        public int Count
        {
            get { return primaryType == PrimaryKeyType.NoPrimaryKey ? dsNoPrimaryKey.Count : dsWithPrimaryKey.Count; }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Returns null when lines is null or the header is rejected. Otherwise it returns a reader
        /// even if no data line survives.
        /// </summary>
        public static CSVReader Parse(string[] lines, string path)
        {
            CSVReader reader = ReadCSVHeader(lines, path);
            if (reader == null)
                return null;

            int lineCount = lines.Length;
            string[] fieldTypes = reader.fieldTypeNames;
            int fieldCount = reader.fieldNames.Length;
            object value;
            // Records start after the three header lines, at index 3.
            for (int i = 3; i < lineCount; i++)
            {
                //Comment line.
                if (lines[i].StartsWith(kComment))
                    continue;

                string[] elements = Utilities.Split(lines[i], kColumnSeparator, kTransferred);
                if (elements == null || elements.Length == 0)
                    continue;

                // A row whose cell count differs from the header is dropped without notice. For
                // example, under a four-field header the line "1,a,2" splits into three cells and
                // is skipped.
                if (elements.Length != fieldCount)
                    continue;

                object[] record = new object[fieldCount];
                for (int j = 0; j < fieldCount; j++)
                {
                    // An empty cell stays null. In a key column, that null makes AddRow discard
                    // the whole row.
                    if (string.IsNullOrEmpty(elements[j])) {
                        record[j] = null;
                    }
                    else
                    {
                        // A failed conversion only skips this cell, so it stays null and the row
                        // is still added. The cell string is passed by ref, so the converter may
                        // rewrite it.
                        if (!TypeReflection.TryConvert(fieldTypes[j], ref elements[j], out value))
                            continue;

                        record[j] = value;
                    }
                }

                reader.AddRow(record);
            }
            return reader;
        }

        public static CSVReader ReadCSVHeader(string[] lines, string path)
        {
            // Fewer than three lines leaves no room for the header.
            if (lines == null || lines.Length < 3)
                return null;

            //String[] fieldNames.
            string[] fieldNames = Utilities.Split(lines[0], kColumnSeparator, kTransferred);
            if (fieldNames == null || fieldNames.Length == 0)
                return null;

            // A single empty field name rejects the whole table.
            for (int i = 0; i < fieldNames.Length; i++)
            {
                if (string.IsNullOrEmpty(fieldNames[i]))
                    return null;
            }

            int fieldLength = fieldNames.Length;
            //String[] fieldTypeNames.
            string[] fieldTypeNames = Utilities.Split(lines[1], kColumnSeparator, kTransferred);
            // Type names must pair one-to-one with field names. The key-flag line has no such
            // check, because the constructor stops at the shorter of the two.
            if (fieldTypeNames == null || fieldTypeNames.Length != fieldLength)
                return null;

            //String[] primaryKeyStrings.
            string[] primaryKeyStrings = Utilities.Split(lines[2], kColumnSeparator, kTransferred);

            // The path is only stored for FileName; nothing is read from it here.
            return new CSVReader(path, fieldNames, fieldTypeNames, primaryKeyStrings, lines.Length);
        }

        public static CSVReader ReadContent(TextAsset asset, string path)
        {
            if (asset == null || string.IsNullOrEmpty(asset.text))
                return null;

            // Splitting with RemoveEmptyEntries drops blank lines before Parse counts lines, so a
            // blank line is never taken as one of the three header lines.
            return Parse(asset.text.Split(new string[] { PathHelper.NewLine }, StringSplitOptions.RemoveEmptyEntries), path);
        }

        /// <summary>
        /// Uses the same line splitting as the TextAsset overload, applied to text the caller
        /// already holds.
        /// </summary>
        public static CSVReader ReadContent(string fullContent, string path)
        {
            return Parse(fullContent.Split(new string[] { PathHelper.NewLine }, StringSplitOptions.RemoveEmptyEntries), path);
        }

        /// <summary>
        /// A missing or unreadable file makes ReaderWriter.ReadAllLines return null, which
        /// ReadCSVHeader turns into a null reader. These lines keep blank lines, unlike
        /// ReadContent.
        /// </summary>
        public static CSVReader Read(string path)
        {
            return Parse(ReaderWriter.ReadAllLines(path), path);
        }

        /// <summary>
        /// file is a Resources path without extension. A missing asset makes ReadLinesFromResources
        /// return null, which gives a null reader.
        /// </summary>
        public static CSVReader ReadResources(string file)
        {
            return Parse(ReaderWriter.ReadLinesFromResources(file), file);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Works only for keyed tables, because dsWithPrimaryKey is null in a keyless one. A new
        /// row is all nulls and is stored under the given key. For a double-key table, pass the
        /// KeyValuePair&lt;object, object&gt; form.
        /// </summary>
        public object[] CreateOrGetRow(object primaryKey)
        {
            object[] row;
            if (this.dsWithPrimaryKey.TryGetValue(primaryKey, out row))
                return row;

            row = new object[fieldNames.Length];
            dsWithPrimaryKey[primaryKey] = row;
            return row;
        }

        /// <summary>
        /// Works only for keyed tables. An absent key gives null, the same as GetRowByPrimaryKey,
        /// which also guards against keyless tables.
        /// </summary>
        public object[] GetRow(object primaryKey)
        {
            object[] result;
            if (this.dsWithPrimaryKey.TryGetValue(primaryKey, out result))
                return result;

            return null;
        }

        /// <summary>
        /// Keyless tables append every row, duplicates included. Keyed tables overwrite an earlier
        /// row with the same key and drop rows whose key cell is null.
        /// </summary>
        public void AddRow(object[] fields)
        {
            switch (PrimaryType)
            {
                case PrimaryKeyType.NoPrimaryKey:
                    dsNoPrimaryKey.Add(fields);
                    break;
                case PrimaryKeyType.SinglePrimaryKey:
                    object key1 = fields[primaryKeyIndexes[0]];
                    if (key1 == null)
                    {
                        return;
                    }
                    this.dsWithPrimaryKey[fields[primaryKeyIndexes[0]]] = fields;
                    break;
                case PrimaryKeyType.DoublePrimaryKey:
                    object key_1 = fields[primaryKeyIndexes[0]];
                    if (key_1 == null)
                    {
                        return;
                    }

                    object key_2 = fields[primaryKeyIndexes[1]];
                    if (key_2 == null)
                    {
                        return;
                    }

                    // Dictionary equality on this struct compares both halves with Equals. A
                    // lookup must therefore build a pair whose parts match in value and boxed
                    // type: (1, 2) finds the row with int cells 1 and 2, but (1L, 2) does not.
                    KeyValuePair<object, object> key = new KeyValuePair<object, object>(key_1, key_2);
                    this.dsWithPrimaryKey[key] = fields;
                    break;
            }
        }

        /// <summary>
        /// Writes into any row array the caller holds, whether or not this reader stores it. The
        /// index comes from this table's field names.
        /// </summary>
        public bool SetValueByField(object[] fieldValues, string fieldName, object value)
        {
            int index = GetFieldIndex(fieldName, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return false;
            }

            fieldValues[index] = value;
            return true;
        }

        /// <summary>
        /// Works only for keyed tables. An unknown field or key returns false and changes nothing.
        /// </summary>
        public bool SetValueByField(object primaryKey, string fieldName, object value)
        {
            int index = GetFieldIndex(fieldName, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return false;
            }

            object[] fieldValues;
            if (!dsWithPrimaryKey.TryGetValue(primaryKey, out fieldValues))
            {
                return false;
            }

            fieldValues[index] = value;
            return true;
        }

        /// <summary>
        /// Works only for keyless tables. rowIndex follows list order, which is the order rows were
        /// added. The value is stored boxed, with no check against the column's declared type.
        /// </summary>
        public bool SetValueByField<T>(int rowIndex, string fieldName, T value)
        {
            if (dsNoPrimaryKey.Count <= rowIndex || rowIndex < 0)
            {
                return false;
            }

            int index = GetFieldIndex(fieldName, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return false;
            }

            dsNoPrimaryKey[rowIndex][index] = value;
            return true;
        }

        /// <summary>
        /// Linear scan where the first match wins. With the default case-insensitive comparison,
        /// "Id" and "ID" headings would both resolve to the earlier column.
        /// </summary>
        public int GetFieldIndex(string fieldName, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            int length = fieldNames.Length;
            for (int i = 0; i < length; i++)
            {
                if (fieldName.Equals(fieldNames[i], comparison))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns null for a keyless table instead of touching its null dictionary.
        /// </summary>
        public object[] GetRowByPrimaryKey(object primaryValue)
        {
            if (primaryType == PrimaryKeyType.NoPrimaryKey)
            {
                return null;
            }

            object[] values;
            if (dsWithPrimaryKey.TryGetValue(primaryValue, out values))
                return values;
            return null;
        }

        /// <summary>
        /// Goes straight to a dictionary lookup when the field is the single key column. Otherwise
        /// it scans and returns the first match; in keyed tables, "first" follows dictionary
        /// enumeration order. object.Equals needs the converted type, so an int column matches 5
        /// but not "5" or 5L.
        /// </summary>
        public object[] GetRowByField(string field, object fieldValue)
        {
            int index = GetFieldIndex(field, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return null;
            }

            if (primaryType == PrimaryKeyType.SinglePrimaryKey && index == primaryKeyIndexes[0])
                return GetRowByPrimaryKey(fieldValue);

            if (primaryType == PrimaryKeyType.NoPrimaryKey)
            {
                int length_1 = dsNoPrimaryKey.Count;
                for (int i = 0; i < length_1; i++)
                {
                    if (object.Equals(dsNoPrimaryKey[i][index], fieldValue))
                        return dsNoPrimaryKey[i];
                }
            }
            else
            {
                foreach (var item in dsWithPrimaryKey)
                {
                    if (object.Equals(item.Value[index], fieldValue))
                        return item.Value;
                }
            }

            return null;
        }

        public List<object[]> GetRowsByField(string field, object fieldValue)
        {
            int index = GetFieldIndex(field, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return null;
            }

            List<object[]> arrays = new List<object[]>();

            // A miss on the key lookup falls through to the full scan below.
            if (primaryType == PrimaryKeyType.SinglePrimaryKey && index == primaryKeyIndexes[0])
            {
                object[] array = GetRowByPrimaryKey(fieldValue);
                if (array != null)
                {
                    arrays.Add(array);
                    return arrays;
                }
            }

            if (primaryType == PrimaryKeyType.NoPrimaryKey)
            {
                int length_1 = dsNoPrimaryKey.Count;
                for (int i = 0; i < length_1; i++)
                {
                    if (object.Equals(dsNoPrimaryKey[i][index], fieldValue))
                        arrays.Add(dsNoPrimaryKey[i]);
                }
            }
            else
            {
                foreach (var item in dsWithPrimaryKey)
                {
                    if (object.Equals(item.Value[index], fieldValue))
                        arrays.Add(item.Value);
                }
            }

            return arrays;
        }

        /// <summary>
        /// Gives default(T) when the field is unknown or the cell does not hold a T.
        /// </summary>
        public T GetValueByField<T>(string fieldName, object[] values)
        {
            return GetValueByField(fieldName, values, default(T));
        }

        public T GetValueByField<T>(string fieldName, object[] values, T def)
        {
            int index = GetFieldIndex(fieldName, StringComparison.OrdinalIgnoreCase);
            // The is-test checks the stored type without converting it. For example,
            // GetValueByField<float>("hp", row, 1f) on an int cell holding 5 returns 1f. A null
            // cell, or an index beyond the row, also gives def.
            object value = (index >= 0 && index < values.Length) ? values[index] : null;
            if (value is T)
                return (T)value;
            return def;
        }

        /// <summary>
        /// Read Vector.
        /// </summary>
        public Vector2 GetVectorByField(string fieldName, object[] values, Vector2 def)
        {
            // The cell must have been parsed as float[] of exactly two items; any other type or
            // length returns def.
            float[] value = this.GetValueByField<float[]>(fieldName, values);
            if (value == null || value.Length != 2)
                return def;

            return new Vector2(value[0], value[1]);
        }

        public Vector3 GetVectorByField(string fieldName, object[] values, Vector3 def)
        {
            float[] value = this.GetValueByField<float[]>(fieldName, values);
            if (value == null || value.Length != 3)
                return def;

            return new Vector3(value[0], value[1], value[2]);
        }

        public Vector4 GetVectorByField(string fieldName, object[] values, Vector4 def)
        {
            float[] value = this.GetValueByField<float[]>(fieldName, values);
            if (value == null || value.Length != 4)
                return def;

            return new Vector4(value[0], value[1], value[2], value[3]);
        }

        public Quaternion GetQuatByField(string fieldName, object[] values, Quaternion def)
        {
            float[] value = this.GetValueByField<float[]>(fieldName, values);
            if (value == null || value.Length != 4)
                return def;

            // The four floats become x, y, z and w as they are, with no normalization.
            return new Quaternion(value[0], value[1], value[2], value[3]);
        }

        /// <summary>
        /// Read Color.
        /// </summary>
        public Color GetColorByField(string fieldName, object[] values, Color def)
        {
            float[] value = this.GetValueByField<float[]>(fieldName, values);
            if (value == null || value.Length != 4)
                return def;

            // The four floats are taken as r, g, b and a.
            return new Color(value[0], value[1], value[2], value[3]);
        }

        public Rect GetRectByField(string fieldName, object[] values, Rect def)
        {
            float[] value = this.GetValueByField<float[]>(fieldName, values);
            if (value == null || value.Length != 4)
                return def;

            // The four floats are taken as x, y, width and height.
            return new Rect(value[0], value[1], value[2], value[3]);
        }

        public TEnum GetEnumByField<TPrototype, TEnum>(string fieldName, object[] values, TEnum def)
        {
            // Reads the raw cell as TPrototype and leaves the mapping to an enum, with def as
            // fallback, to Utilities.ConvertToEnum.
            return Utilities.ConvertToEnum(GetValueByField<TPrototype>(fieldName, values), def);
        }

        /// <summary>
        /// Read Vector The count has no fixes.
        /// </summary>
        public List<Vector2> GetVec2ListByField(string fieldName, object[] values)
        {
            // Never returns null. A missing or non-float[][] cell gives an empty list, and inner
            // arrays of the wrong length are skipped one by one rather than failing the whole
            // list.
            List<Vector2> vectors = new List<Vector2>();
            float[][] value = this.GetValueByField<float[][]>(fieldName, values);
            if (value != null)
            {
                int length = value.Length;
                for (int i = 0; i < length; i++)
                {
                    if (value[i].Length != 2)
                        continue;

                    vectors.Add(new Vector2(value[i][0], value[i][1]));
                }
            }

            return vectors;
        }

        public List<Vector3> GetVec3ListByField(string fieldName, object[] values)
        {
            List<Vector3> vectors = new List<Vector3>();
            float[][] value = this.GetValueByField<float[][]>(fieldName, values);
            if (value != null)
            {
                int length = value.Length;
                for (int i = 0; i < length; i++)
                {
                    if (value[i].Length != 3)
                        continue;

                    vectors.Add(new Vector3(value[i][0], value[i][1], value[i][2]));
                }
            }

            return vectors;
        }

        public List<Vector4> GetVec4ListByField(string fieldName, object[] values)
        {
            List<Vector4> vectors = new List<Vector4>();
            float[][] value = this.GetValueByField<float[][]>(fieldName, values);
            if (value != null)
            {
                int length = value.Length;
                for (int i = 0; i < length; i++)
                {
                    if (value[i].Length != 4)
                        continue;

                    vectors.Add(new Vector4(value[i][0], value[i][1], value[i][2], value[i][3]));
                }
            }

            return vectors;
        }

        public List<Quaternion> GetQuatListByField(string fieldName, object[] values)
        {
            List<Quaternion> vectors = new List<Quaternion>();
            float[][] value = this.GetValueByField<float[][]>(fieldName, values);
            if (value != null)
            {
                int length = value.Length;
                for (int i = 0; i < length; i++)
                {
                    if (value[i].Length != 4)
                        continue;

                    vectors.Add(new Quaternion(value[i][0], value[i][1], value[i][2], value[i][3]));
                }
            }

            return vectors;
        }

        /// <summary>
        /// Keyless rows are visited in list order, keyed rows in dictionary enumeration order. In a
        /// keyed table the action must not add or remove rows, because changing a Dictionary during
        /// foreach throws InvalidOperationException.
        /// </summary>
        public void ForEachRows(Action<object[]> readerAction)
        {
            if (primaryType == PrimaryKeyType.NoPrimaryKey)
            {
                // The count is read once, so rows appended by the action are not visited.
                int dataCount = dsNoPrimaryKey.Count;
                for (int i = 0; i < dataCount; i++)
                {
                    readerAction(dsNoPrimaryKey[i]);
                }
            }
            else
            {
                Dictionary<object, object[]>.ValueCollection values = dsWithPrimaryKey.Values;
                foreach (object[] item in values)
                {
                    readerAction(item);
                }
            }
        }

        /// <summary>
        /// Removes rows only; field names, types and key layout stay as they are.
        /// </summary>
        public void Clear()
        {
            if (primaryType == PrimaryKeyType.NoPrimaryKey)
                dsNoPrimaryKey.Clear();
            else
                dsWithPrimaryKey.Clear();
        }

        /// <summary>
        /// Any exception during building or writing returns false. True is returned only after
        /// File.WriteAllText has replaced the file.
        /// </summary>
        public bool Write(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            try
            {
                StringBuilder builder = new StringBuilder();
                WriteHeader(builder);
                WriteContent(builder);

                File.WriteAllText(path, builder.ToString());
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Private Methods
        private void WriteContent(StringBuilder builder)
        {
            // A keyless table writes its list in row order, a key table its dictionary's rows.
            IEnumerable<object[]> valueCollection = dsNoPrimaryKey ?? (IEnumerable<object[]>)dsWithPrimaryKey.Values;
            foreach (object[] fields in valueCollection)
            {
                int fieldCount = fieldNames.Length;
                for (int i = 0; i < fieldCount; i++)
                {
                    string value = string.Empty;
                    // "[][]" is tested first because such a type name also ends with "[]"; the
                    // opposite order would treat 2D arrays as 1D.
                    if (fieldTypeNames[i].EndsWith("[][]"))
                        value = Utilities.ConvertToArray2DString((Array)fields[i], '&', ';');
                    else if (fieldTypeNames[i].EndsWith("[]"))
                        value = Utilities.ConvertToArrayString((Array)fields[i], ';');
                    else value = fields[i] != null ? fields[i].ToString() : string.Empty;

                    if (i != fieldCount - 1)
                        builder.Append(value).Append(kColumnSeparator);
                    else builder.Append(value);
                }

                builder.AppendLine();
            }
        }

        /// <summary>
        /// The flag line is written from the strings as they were read, so the file keeps every
        /// "primary" flag, even when more than two made the table keyless.
        /// </summary>
        private void WriteHeader(StringBuilder builder)
        {
            builder.AppendLine(Utilities.Concat(fieldNames, kColumnSeparator));
            builder.AppendLine(Utilities.Concat(fieldTypeNames, kColumnSeparator));
            builder.AppendLine(Utilities.Concat(primaryKeyStrings, kColumnSeparator));
        }
        #endregion
    }
}
