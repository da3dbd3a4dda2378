/*
 * Drives Form1 through reflection on its non-public members, without showing the form. One test
 * sets a workbook path and the picked flag, invokes the read handler, and compares both text boxes
 * exactly. The other calls PutRomanNumber and reads back the RomanNumeral field.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Hp_Excel_Reader;
using Xunit;

public class Form1Tests
{
    /// <summary>
    /// Returns null when no private instance field has that name, so a renamed field shows up as a
    /// NullReferenceException at SetValue or GetValue.
    /// </summary>
    static FieldInfo Field(string name)
    {
        return typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }

    // rows.xlsx is made from rows.tsv by ../shared/mkxlsx.py.
    [Fact]
    public void ReadSheetFillsPreviewAndScript()
    {
        using (var form = new Form1())
        {
            // What Select SpreadSheet sets once a file is chosen.
            Field("SheetLocation").SetValue(form, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rows.xlsx"));
            Field("picked").SetValue(form, true);

            // The handler is private, so it is invoked by name with a null sender; an exception
            // inside it arrives wrapped in a TargetInvocationException.
            typeof(Form1).GetMethod("TextReader_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, EventArgs.Empty });

            // The preview comparison is exact: every line, the last included, ends with a newline,
            // and trailing spaces such as after "Other" and "UP." count.
            Assert.Equal(
                "Path opening _\n" +
                "Alice: Hello there.\n" +
                "Bob: She said \"hi\".\n" +
                "-- Bob is nervous.\n" +
                "1 Route: Go left\n" +
                "2 Route: Go right\n" +
                "Path opening I_\n" +
                "\n" +
                "if MetWelcome back.\n" +
                "end of Met\n" +
                "Otherwise Nice to meet you.\n" +
                "End Other \n" +
                "Jumping UP. \n" +
                "Path opening II_\n" +
                "Bob: This way.\n" +
                "Alice: Bye.\n",
                ((RichTextBox)Field("SampleBox").GetValue(form)).Text);
            // A quote inside the dialogue appears as backslash-quote in the script, and the script
            // ends with the Branch__() call and no newline.
            Assert.Equal(
                "function Branch__()\n" +
                "Conversation.SetName(\"Alice\")\n" +
                "say (\"Hello there.\")\n" +
                "Conversation.SetName(\"Bob\")\n" +
                "say (\"She said \\\"hi\\\".\")\n" +
                "-- Bob is nervous.\n" +
                "menu(\"Go left\",Branch_I_)\n" +
                "menu(\"Go right\",Branch_II_)\n" +
                " end\n\n" +
                "function Branch_I_()\n" +
                "--local Met = getvar(BoolBox,Met)\n" +
                "if Met then\n" +
                "say (\"Welcome back.\")\n" +
                " end\n\n" +
                "if Met== false then\n" +
                "say (\"Nice to meet you.\")\n" +
                " end\n\n" +
                "Branch__()\nend\n\n" +
                "function Branch_II_()\n" +
                "Conversation.SetName(\"Bob\")\n" +
                "say (\"This way.\")\n" +
                "Conversation.SetName(\"Alice\")\n" +
                "say (\"Bye.\")\n" +
                "end\n" +
                "\nsetsaydialog(saydialog)\n" +
                "Branch__()",
                ((RichTextBox)Field("TotalScript").GetValue(form)).Text);
        }
    }

    [Fact]
    public void PutRomanNumberNamesEachBranchApart()
    {
        using (var form = new Form1())
        {
            // Cases and expected strings pair by index; 14 and 19 check a subtractive pair after
            // X, and every numeral ends with an underscore, with 0 giving the underscore alone.
            var cases = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 14, 19 };
            var expected = new[] { "_", "I_", "II_", "III_", "IV_", "V_", "VI_", "VII_", "VIII_", "IX_", "X_", "XIV_", "XIX_" };
            for (int i = 0; i < cases.Length; i++)
            {
                form.PutRomanNumber(cases[i]);
                Assert.Equal(expected[i], Field("RomanNumeral").GetValue(form));
            }

            // A negative number, as a typo in a branch column gives, ends like 0 instead of looping.
            Assert.True(Task.Run(() => form.PutRomanNumber(-1)).Wait(5000));
            // -1 must give the same "_" as 0; the five-second Wait above turns an endless loop
            // into a failed assertion rather than a hung run.
            Assert.Equal("_", Field("RomanNumeral").GetValue(form));
        }
    }
}
