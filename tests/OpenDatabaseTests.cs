/*
 * Writes two pipe-separated GBK tables, each with a header row and CRLF line ends, into the
 * persistent folder. It then loads them through OpenDatabase and checks that every column lands in
 * its field.
 */
using System.IO;
using System.Text;
using Cloud;
using UnityEngine;
using Xunit;

public class OpenDatabaseTests
{
    [Fact]
    public void ReadsGbkPipeSeparatedCrlfTablesFromThePersistentFolder()
    {
        // The boot writes each table's text from its bundle into the persistent folder in GBK.
        string dir = Application.persistentDataPath;
        Encoding gbk = Encoding.GetEncoding(936);
        File.WriteAllText(Path.Combine(dir, "RoleAttribute.csv"),
            "攻击|生命|钻石|武器|头盔|衣服|书\r\n10|120|30|1|2|3|4\r\n", gbk);
        File.WriteAllText(Path.Combine(dir, "Conversation.csv"),
            "序号|迷宫|条件|值|位置|左|右|名字|内容\r\n" +
            "1|1,2|0|0|left|hero|npc|勇者|欢迎来到迷宫\r\n" +
            "2|3|1|5|right|hero|boss|魔王|你来得正好\r\n" +
            "3|4|2|0|left|hero|npc|勇者|再见\r\n", gbk);

        OpenDatabase.OpenRoleAttribute();
        OpenDatabase.OpenConversationDatabase();

        RoleAttribute role = OpenDatabase.RoleAttributeData;
        // Columns map in order to atk, hp, diamond, weapon, head, body and book.
        Assert.Equal(new[] { "10", "120", "30", "1", "2", "3", "4" },
            new[] { role.atk, role.hp, role.diamond, role.weapon, role.head, role.body, role.book });

        // Index 0 is the first data row, so the header is skipped; "1,2" shows that commas stay
        // inside a field.
        ConversationStruct first = OpenDatabase.ConversationData[0];
        Assert.Equal(new[] { "1", "1,2", "0", "0", "left", "hero", "npc", "勇者", "欢迎来到迷宫" },
            new[] { first.index, first.mazeID, first.condition, first.value, first.position, first.left, first.right, first.speakerName, first.text });
        ConversationStruct second = OpenDatabase.ConversationData[1];
        Assert.Equal("魔王", second.speakerName);
        Assert.Equal("你来得正好", second.text);
    }
}
