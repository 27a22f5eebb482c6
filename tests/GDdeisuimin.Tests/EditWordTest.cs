/*
 * Runs Edit against the real template and a copy of MainWindow.xaml.cs in the test output folder.
 * Keys are scraped from that source, so template placeholders and window keys are checked against
 * each other. Each test writes into a fresh temp subdirectory. The PDF tests need soffice on the
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace GDdeisuimin.Tests
{
    /// <summary>
    /// 計算書出力（EditWord と計算書テンプレート）の試験
    /// </summary>
    public class EditWordTest
    {
        static readonly string[] CaseTags = { "CASE_14", "CASE_25", "CASE_36", "CASE_7", "CASE_89" };

        /// <summary>
        /// MainWindow が計算書へ渡す全キーに、互いに異なる値を割り当てる
        /// </summary>
        static Dictionary<string, string> QResultset()
        {
            string code = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MainWindow.xaml.cs"));
            // Each QResultset.Add("key" call yields one key, valued by match index, e.g. the third
            // becomes "#2#"; a key added twice would make ToDictionary throw.
            return Regex.Matches(code, "QResultset\\.Add\\(\"([^\"]+)\"")
                .Select((m, i) => (Key: m.Groups[1].Value, Value: "#" + i + "#"))
                .ToDictionary(p => p.Key, p => p.Value);
        }

        /// <summary>
        /// trueCase だけを出力する比重調整ケースの設定（null は全ケース出力）
        /// </summary>
        static Dictionary<string, bool> JudgeCSetting(string trueCase)
        {
            // null marks every case true; "CASE_7" marks only CASE_7 true and the other four
            // false.
            return CaseTags.ToDictionary(t => t, t => trueCase == null || t == trueCase);
        }

        static EditWord NewEditWord(string docFile)
        {
            return new EditWord
            {
                DocFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, docFile),
                TmpFile = Path.Combine(AppContext.BaseDirectory, "GDdeisuimin_basefile_V1.docx")
            };
        }

        static string[] CaseTagsOf(Body body)
        {
            // Tags come back in document order, so comparing with CaseTags checks order as well as
            // presence.
            return body.Descendants<SdtBlock>().Select(s => s.SdtProperties.GetFirstChild<Tag>().Val.Value).ToArray();
        }

        [Fact]
        public void Edit_FillsEveryValueOfMainWindowAndKeepsAllCases()
        {
            Dictionary<string, string> values = QResultset();
            EditWord editWord = NewEditWord("計算書.docx");

            editWord.Edit(values, JudgeCSetting(null));

            using (WordprocessingDocument document = WordprocessingDocument.Open(editWord.DocFile, false))
            {
                Body body = document.MainDocumentPart.Document.Body;
                // Runs are joined so that a value split across runs is still found.
                string text = string.Concat(body.Descendants<Text>().Select(t => t.Text));
                Assert.NotEmpty(values);
                Assert.All(values, v => Assert.Contains(v.Value, text));
                // Fails on any leftover brace placeholder, including an empty "{}".
                Assert.DoesNotMatch(@"\{[^{}]*\}", text);
                Assert.Equal(CaseTags, CaseTagsOf(body));
            }
        }

        [Fact]
        public void Edit_RemovesTheCasesNotToPrint()
        {
            EditWord editWord = NewEditWord("計算書.docx");

            editWord.Edit(QResultset(), JudgeCSetting("CASE_7"));

            using (WordprocessingDocument document = WordprocessingDocument.Open(editWord.DocFile, false))
            {
                Assert.Equal(new[] { "CASE_7" }, CaseTagsOf(document.MainDocumentPart.Document.Body));
            }
        }

        [Fact]
        public void Edit_ToPdfWritesThePdfAndLeavesNoWordFile()
        {
            EditWord editWord = NewEditWord("GDdeisuimin_report_test.pdf");

            editWord.Edit(QResultset(), JudgeCSetting("CASE_14"));

            Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(editWord.DocFile), 0, 4));
            // No Word file may be left beside the PDF.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(editWord.DocFile), "*.docx"));
            // The intermediate .docx in the temp folder must be gone after a successful
            // conversion.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "GDdeisuimin_report_test.docx")));
        }

        [Fact]
        public void Edit_ToPdfThatLibreOfficeCannotWriteThrows()
        {
            //LibreOfficeは書き込めないフォルダへの変換に失敗しても終了コード0で終わる
            EditWord editWord = NewEditWord("GDdeisuimin_report_test.pdf");
            // Replaces the temp path set by NewEditWord, so only the exit-code-or-missing-file
            // check can detect the failure.
            editWord.DocFile = "/proc/GDdeisuimin_report_test.pdf";

            Assert.Throws<IOException>(() => editWord.Edit(QResultset(), JudgeCSetting("CASE_14")));
            // The finally block must remove the intermediate .docx even when Edit throws.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "GDdeisuimin_report_test.docx")));
        }
    }
}
