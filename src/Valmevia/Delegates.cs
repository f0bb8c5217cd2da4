namespace Valmevia
{
    /// <summary>
    /// 把一个文本单元格转换成对应类型的值。
    /// </summary>
    public delegate object ConvertStringToObject(string input);

    /// <summary>
    /// 填充一行配置数据。
    /// </summary>
    public delegate void ParseAction<T>(T config, CSVReader reader, object[] values) where T : Config;
}
