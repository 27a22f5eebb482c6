/*
 * Fills a Word template with calculation results and optionally converts the result to PDF. Set
 * DocFile and TmpFile before calling Edit. Edit copies the template to the output path, or to a
 * .docx in the temp folder when DocFile ends in .pdf. It then deletes each content-control block
 * whose tag maps to false and swaps {key} placeholders for values. For PDF it runs soffice
 * headless and checks that the PDF exists. The temporary .docx is deleted in the finally block,
 * whether conversion succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GDdeisuimin
{
    /// <summary>
    /// 計算書テンプレート（Word）への計算結果の書き込み
    /// </summary>
    public class EditWord
    {
        public string DocFile;     //出力する計算書ファイル名（.pdfの場合はPDFへ変換）
        public string TmpFile;     //計算書テンプレートファイル名

        /// <summary>
        /// テンプレートの複写へ計算結果を書き込み、計算書を出力
        /// </summary>
        public void Edit(Dictionary<string, string> QResultset, Dictionary<string, bool> JudgeCSetting)
        {
            //PDF出力時は一時フォルダに同名のWordファイルを作成
            bool PdfOutput = DocFile.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase);
            string WordFile = DocFile;
            if (PdfOutput)
            {
                // Only the base name is kept because soffice names its output after the input, so
                // "out/report.pdf" gives temp "report.docx", which converts to "report.pdf" in the
                // output folder.
                WordFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileNameWithoutExtension(DocFile) + ".docx");
            }
            // The template itself is never opened for writing; an existing file at the target is
            // overwritten.
            System.IO.File.Copy(TmpFile, WordFile, true);

            try
            {
                // Disposing the document at the end of this block saves the edits, so conversion
                // below must come after it.
                using (WordprocessingDocument document = WordprocessingDocument.Open(WordFile, true))
                {
                    Body body = document.MainDocumentPart.Document.Body;

                    //出力しない比重調整ケースの説明（コンテンツコントロール）を削除
                    foreach (SdtBlock sdt in body.Descendants<SdtBlock>().ToList())
                    {
                        // Blocks without a tag, or whose tag is absent from JudgeCSetting, are
                        // kept; the ToList copy above lets blocks be removed without disturbing
                        // the enumeration.
                        Tag tag = sdt.SdtProperties?.GetFirstChild<Tag>();
                        if (tag != null && JudgeCSetting.TryGetValue(tag.Val.Value, out bool judge) && !judge)
                        {
                            sdt.Remove();
                        }
                    }

                    //{キー}を計算結果へ置き換え
                    foreach (Text text in body.Descendants<Text>())
                    {
                        // Each Text run is handled alone, so only placeholders lying wholly within
                        // one run match; unknown keys are left as written, e.g. "{H} m" with
                        // H→"1.5" becomes "1.5 m" while "{X}" stays.
                        text.Text = Regex.Replace(text.Text, @"\{([^{}]+)\}",
                            m => QResultset.TryGetValue(m.Groups[1].Value, out string value) ? value : m.Value);
                    }
                }

                //LibreOfficeでPDFへ変換（出力先はDocFileのフォルダ）
                if (PdfOutput)
                {
                    // GetFullPath gives a bare name such as "report.pdf" a folder, since
                    // GetDirectoryName would otherwise return an empty string.
                    string OutDir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(DocFile));
                    System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("soffice",
                        "--headless --convert-to pdf --outdir \"" + OutDir + "\" \"" + WordFile + "\"");
                    info.UseShellExecute = false;
                    info.CreateNoWindow = true;
                    System.IO.File.Delete(DocFile);     //上書きする以前の計算書を、変換の成否の判定に残さない
                    using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
                    {
                        process.WaitForExit();
                        //LibreOfficeは変換に失敗しても終了コード0を返すことがあるため、出力ファイルも確認
                        if (process.ExitCode != 0 || !System.IO.File.Exists(DocFile))
                        {
                            throw new System.IO.IOException("PDFへの変換に失敗しました。");
                        }
                    }
                }
            }
            finally
            {
                //一時ファイルを削除
                if (PdfOutput)
                {
                    System.IO.File.Delete(WordFile);
                }
            }
        }
    }
}
