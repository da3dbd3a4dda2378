/*
 * Turns the first worksheet of a chosen Excel workbook into two texts: a readable transcript in
 * one tab and generated script code in the other. The file button stores the picked path and sets
 * a flag. The read button refuses to run until that flag is set, then opens the workbook through
 * Excel interop and calls ReadExcelScript. That loop walks each row and hands column 1 to
 * GetSectionNumber, column 2 to ReadNameline and column 3 to ReadScriptLine, which pass state to
 * one another through fields such as ExcelName, ifstate, Note and MenuMode. Column 4 holds branch
 * numbers, which PutRomanNumber turns into the suffix of Branch_ function names.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace Hp_Excel_Reader
{
    public class Form1 : Form
    {

        #region Fields
        private Stream myStream;
        private StreamReader Script;
        private StreamWriter Placer;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog OpenScript;

        private string RomanNumeral;
        private string ifstate;
        private string Option;
        private string MenuSelect;

        private string ExcelLine = "";
        private string ExcelName = "";

        /// <summary>
        /// Shared by every row method through MySheet, which TextReader_Click sets before
        /// ReadExcelScript runs.
        /// </summary>
        private static Workbook MyBook = null;
        private static Excel.Application MyApp = null;
        private static Worksheet MySheet = null;

        private bool Note = false;
        private bool MenuMode = false;
        private bool picked = false;

        /// <summary>
        /// Upper bound of the row loop in ReadExcelScript, taken from the sheet's last used cell.
        /// </summary>
        private static int lastRow = 0;
        private static int lastColl = 0;
        private int section = 0;

        // String Declarations - start of the line/functions

        string CallVisual = "Conversation.Visual(\"None\", \"None\", \"None\", \"None\", false)";
        string Comment = "--";
        /// <summary>
        /// NameOpen or LineOpen, then the cell text, then LineEnd, gives a SetName(" ") or say(" ")
        /// call on one line.
        /// </summary>
        string NameOpen = "Conversation.SetName(\"";
        string LineOpen = "say (\"";
        string SelfReferance = "Me";

        // String Declarations - end of the line/functions
        string LineEnd = "\")\n";
        /// <summary>
        /// Closes if, else and menu blocks with "end" and a blank line.
        /// </summary>
        string EndFunction = " end\n\n";

        string PlayerName = "{$PlayerName}";
        /// <summary>
        /// Replaced by the dialog's path, and reading is blocked until a file is picked, so the
        /// read button never opens this default.
        /// </summary>
        string SheetLocation = @"C:\Users\SampleUser\Documents\ExcelWB\TestSecond";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button FileButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.TextBox ScriptLocatonTB;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage SimpleFormatTab;
        private System.Windows.Forms.RichTextBox SampleBox;
        private System.Windows.Forms.TabPage CodeFormatTab;
        private System.Windows.Forms.RichTextBox TotalScript;
        private System.Windows.Forms.Button TextReader;
        #endregion

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancelling the dialog leaves both picked and SheetLocation unchanged.
        /// </summary>
        private void FileButton_Click(object sender, System.EventArgs e)
        {
            OpenScript = new System.Windows.Forms.OpenFileDialog();
            OpenScript.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
            OpenScript.Title = "Select an Excel File";


            if (OpenScript.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                 
                SheetLocation = OpenScript.FileName;

                picked = true;
                ScriptLocatonTB.Text = SheetLocation;
            }

        }

        private void TextReader_Click(object sender, System.EventArgs e)
        {
            if (!picked)
            { MessageBox.Show("Please pick Valid Sheet", "Fungus2Unity", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation); 
            }
            else
            {


                // A new hidden Excel instance is started on each click and quit in the outer
                // finally below.
                MyApp = new Excel.Application();

                MyApp.Visible = false;


                // The workbook is closed and Excel quit even when reading fails, so no hidden
                // Excel process is left behind.
                try
                {
                    MyBook = MyApp.Workbooks.Open(SheetLocation);
                    try
                    {
                        // Interop collections are 1-based, so index 1 is the first worksheet.
                        MySheet = (Excel.Worksheet)MyBook.Sheets[1];

                        lastRow = MySheet.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell).Row;
                        lastColl = MySheet.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell).Column;

                        ReadExcelScript();
                    }
                    finally
                    {
                        ((Excel._Workbook)MyBook).Close();
                    }
                }
                finally
                {
                    MyApp.Quit();
                }

            }
        }


        /// <summary>
        /// Opens a script function named from the column 1 number, so section 14 starts "function
        /// Branch_XIV_()". The function is closed later by a *jump row, by the end of a menu, or by
        /// the final "end" in ReadExcelScript.
        /// </summary>
        public void GetSectionNumber(int num)
        {

            PutRomanNumber(Convert.ToInt32(MySheet.Cells[num, 1].Value2));
            SampleBox.Text += "Path opening " + RomanNumeral + "\n";
            TotalScript.Text +=  "function Branch_" + RomanNumeral + "()\n";
        }

        /// <summary>
        /// Turns a section number into the suffix used in generated function names. Only the steps
        /// 10, 9, 5, 4 and 1 are handled. Reaching zero appends "_" and ends the loop, so every
        /// result ends in "_". For example, 14 gives "XIV_" and 0 gives just "_". A negative
        /// number has no numeral and gives "_" as well.
        /// </summary>
        public void PutRomanNumber(int Section)
        {
            
            bool Continue = true;
            RomanNumeral = "";
            do
            {

                if (Section >= 10)
                {
                    RomanNumeral += "X";
                    Section -= 10;
                }
                else
                {
                    // Nine is tested exactly before the ">= 5" step so it gives "IX" rather than
                    // "VIIII".
                    if (Section == 9)
                    {
                        RomanNumeral += "IX";
                        Section -= 9;
                    }

                    else
                    {
                        if (Section >= 5)
                        {
                            RomanNumeral += "V";
                            Section -= 5;
                        }
                        else
                        {
                            // Likewise four gives "IV" rather than "IIII".
                            if (Section == 4)
                            {
                                RomanNumeral += "IV";
                                Section -= 4;
                            }
                            else
                            {
                                if (Section <= 0)
                                {
                                    RomanNumeral += "_";
                                    Continue = false;
                                }
                                else
                                {
                                    RomanNumeral += "I";
                                    Section -= 1;
                                }
                            }
                        }
                    }
                   
                }


            } while (Continue);

        }

        public void MakeMenu(int num)
        {

        }

        /// <summary>
        /// Reads the name column and either opens an if block, handles a control keyword, or emits
        /// a speaker name, setting ExcelName for the transcript and the flags ReadScriptLine uses.
        /// </summary>
        public void ReadNameline(int num)
        {
            ExcelName = Convert.ToString(MySheet.Cells[num, 2].Value2);
            string typechecker = ExcelName.ToLower();

            if (typechecker.Contains("*if "))
            {
                // Drops the first four characters, so "*if HasKey" sets ifstate to "HasKey" and
                // emits a commented local line, then "if HasKey then".
                ifstate = ExcelName.Substring(4,typechecker.Length-4);

                TotalScript.Text += "--local " + ifstate + " = getvar(BoolBox," + ifstate + ")\n";
                TotalScript.Text += "if " + ifstate + " then\n";
                ExcelName = "if " + ifstate;
            }
            else
            { 

            // Only *menu and *jump use this number; an empty cell converts to 0.
            int branchNumber = Convert.ToInt32(MySheet.Cells[num, 4].Value2);

            // The remaining keywords must match the whole lowercased cell, so "*Note" matches but
            // "*note " with a trailing space falls to default and is treated as a speaker name.
            switch (typechecker)
            {
                // Note makes ReadScriptLine copy this row's text straight into the script after
                // the "-- " prefix, turning it into a comment.
                case "*note":
                    ExcelName = "-- ";
                    Note = true;
                    break;
             
                // MenuMode stays set across rows until ReadScriptLine sees a row whose next name
                // cell is empty.
                case "*menu":
                    MenuMode = true;
                    ExcelName = branchNumber.ToString() + " Route: ";
                    break;

                // Calls the target branch and closes the current function; branch 2 writes
                // "Branch_II_()", then "end".
                case "*jump":
                    ExcelName = "Jumping UP. ";
                    PutRomanNumber(branchNumber);
                    TotalScript.Text += "Branch_" + RomanNumeral + "()\nend\n\n";
                    break;

                case "*if_end":
                    ExcelName = "end of " + ifstate;
                    TotalScript.Text += EndFunction;
                    break;

                // Opens a second if testing the ifstate from the most recent *if row, so an *else
                // must follow one.
                case "*else":
                   ExcelName = "Otherwise ";
                   TotalScript.Text += "if " + ifstate +"== false then\n";
                    break;

                case "*else_end":
                    ExcelName = "End Other ";
                    TotalScript.Text += EndFunction;
                    break;

                // Any other name is a speaker, written both as a transcript prefix and as a
                // SetName call.
                default:
                    ExcelName = Convert.ToString(MySheet.Cells[num, 2].Value2)+ ": ";
                    TotalScript.Text += NameOpen + Convert.ToString(MySheet.Cells[num, 2].Value2) + LineEnd;
                    break;
                 }





            }

        }

        /// <summary>
        /// Writes column 3 to the transcript and, by the flags set by ReadNameline on the same row,
        /// to the script as a comment, a menu option or a say line.
        /// </summary>
        public void ReadScriptLine( int num)
        {
            ExcelLine = Convert.ToString(MySheet.Cells[num, 3].Value2);

            SampleBox.Text += ExcelName + ExcelLine + "\n";


            // The transcript above gets the raw text; the script gets quotes escaped, so She said
            // "hi" becomes She said \"hi\" inside the quoted call.
            if (ExcelLine.Contains("\""))
            {
                ExcelLine = ExcelLine.Replace("\"", @"\""");
            }

            if (Note)
            {
                TotalScript.Text += ExcelName + ExcelLine + "\n";
            }
            else
            { 
                // Each menu row becomes one option pointing at the Branch_ function for its column
                // 4 number; 3 gives menu("text",Branch_III_).
                if (MenuMode)
            {
                PutRomanNumber(Convert.ToInt32(MySheet.Cells[num, 4].Value2));

                 TotalScript.Text += "menu(\"" + ExcelLine + "\",Branch_" + RomanNumeral + ")\n";

                // Looks one row ahead: an empty name cell there ends the menu block and clears
                // MenuMode.
                if (MySheet.Cells[num+1, 2].Value2 == null)
                {
                    TotalScript.Text += EndFunction;
                    MenuMode = false;
                }

            }
            else
            {
                    TotalScript.Text += LineOpen + ExcelLine + LineEnd;
            }
             }
        }

        /// <summary>
        /// Clears both boxes first so a second read replaces the output instead of adding to it. A
        /// row with no column 3 text adds only its name to the transcript.
        /// </summary>
        public void ReadExcelScript()
        {
            SampleBox.Clear();
            TotalScript.Clear();

            // Row 1 is skipped as the header row. The columns are checked in order 1, 2, 3 because
            // the script line relies on ExcelName, Note and MenuMode, which the name column has
            // just set.
            for (int rows = 2; rows <= lastRow; rows++)
            {

                if (MySheet.Cells[rows,1].Value2 != null)
                {
                    GetSectionNumber(rows);

                }


                if (MySheet.Cells[rows,2].Value2 != null)
                {
                    ReadNameline(rows);
                }

                if (MySheet.Cells[rows, 3].Value2 != null) 
                { 
                    ReadScriptLine(rows);
                }

                else { SampleBox.Text +=   ExcelName + "\n"; }

                // The name, line and note flag are cleared on every row so that one row's speaker
                // or empty note does not carry over into the next.
                ExcelLine = "";
                ExcelName = "";
                Note = false;

            }
            // The last "end" closes the function still open, and the closing call Branch__()
            // starts the function produced for section 0, whose numeral is just "_".
            TotalScript.Text += "end\n";
            TotalScript.Text +=  "\nsetsaydialog(saydialog)\n";
            TotalScript.Text += "Branch__()";
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
     

        /// <summary>
        /// Builds and lays out the controls and wires the two buttons to FileButton_Click and
        /// TextReader_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.FileButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.ScriptLocatonTB = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.SimpleFormatTab = new System.Windows.Forms.TabPage();
            this.SampleBox = new System.Windows.Forms.RichTextBox();
            this.CodeFormatTab = new System.Windows.Forms.TabPage();
            this.TotalScript = new System.Windows.Forms.RichTextBox();
            this.TextReader = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.SimpleFormatTab.SuspendLayout();
            this.CodeFormatTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // FileButton
            // 
            this.FileButton.Location = new System.Drawing.Point(274, 12);
            this.FileButton.Name = "FileButton";
            this.FileButton.Size = new System.Drawing.Size(122, 23);
            this.FileButton.TabIndex = 0;
            this.FileButton.Text = "Select SpreadSheet";
            this.FileButton.UseVisualStyleBackColor = true;
            this.FileButton.Click += new System.EventHandler(this.FileButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Sheet Location";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.SynchronizingObject = this;
            // 
            // ScriptLocatonTB
            // 
            this.ScriptLocatonTB.Enabled = false;
            this.ScriptLocatonTB.Location = new System.Drawing.Point(103, 31);
            this.ScriptLocatonTB.Name = "ScriptLocatonTB";
            this.ScriptLocatonTB.Size = new System.Drawing.Size(165, 20);
            this.ScriptLocatonTB.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.SimpleFormatTab);
            this.tabControl1.Controls.Add(this.CodeFormatTab);
            this.tabControl1.Location = new System.Drawing.Point(21, 67);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(389, 238);
            this.tabControl1.TabIndex = 3;
            // 
            // SimpleFormatTab
            // 
            this.SimpleFormatTab.Controls.Add(this.SampleBox);
            this.SimpleFormatTab.Location = new System.Drawing.Point(4, 22);
            this.SimpleFormatTab.Name = "SimpleFormatTab";
            this.SimpleFormatTab.Size = new System.Drawing.Size(381, 212);
            this.SimpleFormatTab.TabIndex = 2;
            this.SimpleFormatTab.Text = "Simple Format";
            this.SimpleFormatTab.UseVisualStyleBackColor = true;
            // 
            // SampleBox
            // 
            this.SampleBox.Location = new System.Drawing.Point(8, 3);
            this.SampleBox.Name = "SampleBox";
            this.SampleBox.Size = new System.Drawing.Size(363, 196);
            this.SampleBox.TabIndex = 0;
            this.SampleBox.Text = "";
            // 
            // CodeFormatTab
            // 
            this.CodeFormatTab.Controls.Add(this.TotalScript);
            this.CodeFormatTab.Location = new System.Drawing.Point(4, 22);
            this.CodeFormatTab.Name = "CodeFormatTab";
            this.CodeFormatTab.Padding = new System.Windows.Forms.Padding(3);
            this.CodeFormatTab.Size = new System.Drawing.Size(381, 212);
            this.CodeFormatTab.TabIndex = 1;
            this.CodeFormatTab.Text = "Code Format Tab";
            this.CodeFormatTab.UseVisualStyleBackColor = true;
            // 
            // TotalScript
            // 
            this.TotalScript.Location = new System.Drawing.Point(8, 0);
            this.TotalScript.Name = "TotalScript";
            this.TotalScript.Size = new System.Drawing.Size(363, 196);
            this.TotalScript.TabIndex = 0;
            this.TotalScript.Text = "";
            // 
            // TextReader
            // 
            this.TextReader.Location = new System.Drawing.Point(274, 41);
            this.TextReader.Name = "TextReader";
            this.TextReader.Size = new System.Drawing.Size(122, 23);
            this.TextReader.TabIndex = 0;
            this.TextReader.Text = "Read Sheet";
            this.TextReader.UseVisualStyleBackColor = true;
            this.TextReader.Click += new System.EventHandler(this.TextReader_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 330);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ScriptLocatonTB);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TextReader);
            this.Controls.Add(this.FileButton);
            this.Name = "Form1";
            this.Text = "Sheet2Fungus";
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.SimpleFormatTab.ResumeLayout(false);
            this.CodeFormatTab.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
