/*
 * Computes a slurry material balance from the numbers typed into the window, shows the results in
 * labels, and saves and reloads those inputs as text files. Button_Calculate_Click parses every
 * input and derives flows, velocities, head losses and per-pipe masses and volumes of solids and
 * water. It then sorts the result into one of nine adjustment cases by comparing ρ1 with ρc and V1
 * with V5. When the report button raised it, it also passes a dictionary of formatted values and
 * case flags to EditWord to fill a template. FieldList drives both saving and loading: each row
 * pairs a line prefix, a control name and a kind ("text", "check", or empty for numeric). The
 * static ChangeFlag is set by the change handlers, cleared by Datainitialize and by a successful
 * load, and checked before input is discarded and when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GDdeisuimin
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        //フィールド名及び引継データファイル1行目の先頭識別名
        static public string ApplicationTitle = "泥水物質収支計算（小口径版）";
        /// <summary>
        /// Written as the first line of every saved file after the "ApplicationID=" prefix, and
        /// compared character for character when loading, so any change to this string makes files
        /// saved with the old text fail the identity check in InputDataRead.
        /// </summary>
        static public string ApplicationID = "GDdeisuimin |  Copyright (C) 2019 合同会社サンプル工房 All Rights Reserved.";

        //ファイルIO用フィールドリスト.
        static public string[,] FieldList=
            {{"ApplicationID=",         "textbox_ApplicationID",         "text"}               //データ識別用アプリケーションID
            ,{"日推協低耐荷力=",        "checkbox_低耐荷力選択",         "check"}           
            ,{"全比重調整ケース出力=",  "checkbox_出力case選択",         "check"}
            ,{"タイトル=",              "textBox_タイトル",              "text"}          
            ,{"管種管径=",              "textBox_管種管径",              "text"}        
            ,{"掘進機外径=",            "textBox_掘進機外径",            ""} //S
            ,{"送泥水比重=",            "textBox_送泥水比重",            ""} //S
            ,{"粒径濃度定数=",          "textbox_粒径濃度定数",          ""} //S
            ,{"重力加速度=",            "textBox_重力加速度",            ""} //S
            ,{"粗度係数=",              "textBox_粗度係数",              ""} //S
            ,{"送泥管管径=",            "textBox_送泥管管径",            ""} //S
            ,{"排泥管管径=",            "textBox_排泥管管径",            ""} //S
            ,{"清水比重=",              "textBox_清水比重",              ""} //H
            ,{"土粒子の真比重=",        "textBox_土粒子の真比重",        ""} //H
            ,{"地山の含水比=",          "textBox_地山の含水比",          ""} //H
            ,{"礫分=",                  "textBox_礫分",                  ""} //H
            ,{"砂分=",                  "textBox_砂分",                  ""} //H
            ,{"粘土分=",                "textBox_粘土分",                ""} //H
            ,{"掘進速度=",              "textBox_掘進速度",              ""} //S2
            ,{"推進管長=",              "textBox_推進管長",              ""} //S2
            ,{"比重調整_質量濃度=",     "textBox_比重調整_質量濃度",     ""} //S2
            ,{"日進量=",                "textBox_日進量",                ""} //S2
	    ,{"プラント立坑間距離="	,		"textBox_プラント立坑間距離",		""}	  //P
	    ,{"直管相当長さ="       ,		"textBox_直管相当長さ",		""}	//P
	    ,{"プラント高さ="       ,		"textBox_プラント高さ",		""}	//P
            ,{"土被り="             ,		"textBox_土被り",		""}	//P
            ,{"推進延長="           ,		"textBox_推進延長",		""}	//P
	    ,{"切羽水圧min="	,		"textBox_切羽水圧min",		""} //P
	    ,{"切羽水圧max="	,		"textBox_切羽水圧max",		""} //P
            };
                /* P=還流ポンプ設計条件 H=土質条件計算 S=基本設計計算 S2=物質収支設計計算  */

        //静的フィールド
        public static string FilePath;     //現在開いているファイル名
        /// <summary>
        /// Default file name offered by both save dialogs while FilePath is null. It is also
        /// appended to a dropped folder path to form FilePath.
        /// </summary>
        public static string InitialFile;  //初期ファイル名
        /// <summary>
        /// Static, so it is shared by every instance of the window. Every text and checkbox change
        /// handler sets it, while Datainitialize and a finished InputDataRead clear it.
        /// Datainitialize and MainWindow_Closing read it to decide whether to ask before discarding
        /// input.
        /// </summary>
        public static bool ChangeFlag;     //ファイル内容変更フラグ

        /// <summary>
        /// コンストラクター
        /// </summary>
        public MainWindow()
        {
            // Must run before any named control is touched, because the fields behind
            // textbox_ApplicationID and the other controls are only assigned here.
            InitializeComponent();

            //静的フィールドへ文字列を代入.
            this.Title = ApplicationTitle;
            // This text box is FieldList row 0, so Button_DataSave_Click reads the identity line
            // from it rather than from the static field.
            textbox_ApplicationID.Text = ApplicationID;

            //最初にフォーカスを設定
            textBox_タイトル.Focus();

            //初期化
            InitialFile = "GDdeiuimin_data";
            // Cleared after the text box assignment above, so the window starts out as unchanged
            // even if that assignment raised a change handler.
            ChangeFlag = false;
        }


        /// <summary>
        /// 計算実行ここから
        /// </summary>
        private void Button_Calculate_Click(object sender, RoutedEventArgs e)
        {
            //押下されたボタン名
            string ButtonName = ((Button)sender).Name;

            //入力値
            double
             Gs, Bs, w, S1, S2, S3, ρ0, ρ1, d1, d2, k, g, C, H, Lp, ℓ, FL, h, P1, P2, L1, v, C9, 日進量

            //計算用
            , A, K, q, G, a1, a2, VL, Q1, Q2, v1, v2, C1_, C2_, ρ2, hf1, hf2, SIGMAH1, SIGMAH2
            , V0_r, V0, W0, C0, Wa0, Va0, Ww0, Vw0
            , T, V1, W1, C1, Wa1, Va1, Ww1, Vw1
            , γt, V2, W2, Wa2, Va2, Ww2, Vw2, Wr2, Vr2, Ws2, Vs2, Wc2, Vc2
            , Wa3, Va3, Ww3, Vw3, W3, V3, ρ3, C3
            , Wr3, Vr3, Ws3, Vs3, Wc3, Vc3
            , Wr4, Vr4, Ws4, Vs4, Wc4, Vc4, Wa4, Va4, Ww4, Vw4, W4, V4, ρ4
            , Wa5, Va5, Ww5, Vw5, W5, V5, ρ5, C5
            , Wac1, Wwc1, Wac2, Wwc2, Vac2, Vwc2, Wc, Vc, α, ρ9, ρc, Cc
            , a, b, c, d, x, y, z, a_, b_, c_, d_
            , Wa7, Va7, Ww7, Vw7, W7, V7
            , Wa8, Va8, Ww8, Vw8, W8, V8
            , Wa9, Va9, Ww9, Vw9, W9, V9
            , W10, V10, Wa11, Va11, Ww11, Vw11, W11, V11, C11, ρ11, W14, V14

            //計算結果
            , Result_SyorisuiryouSet, Result_SyorikansaryouSet, Result_ChouseisouSet, Result_TindensouSet, Result_SeisuisouSet, 推進管本数
            , dis_soil, dis_water, clay_i, bent_i, cmc_i, water_i, clay_s, cmc_s, water_s, clay_t, bent_t, cmc_t, water_t;

            //比重調整ケースの判断フィールド
            string 比重調整ケース = string.Empty;
            // Encodes both comparisons as two digits. The ones digit comes from ρ1 against ρc (1
            // less, 2 equal, 3 greater) and the tens digit from V1 against V5 in the same way. For
            // example, ρ1 > ρc with V1 < V5 gives 13.
            int CaseCode;
            // Set only when CaseCode is 31 but the Case 7 volume z comes out negative, so the Case
            // 8/9 formulas are used while the report still receives CASE_7 as true.
            bool Case7不成立 = false;

            // Maps report placeholder keys to already formatted strings for EditWord.Edit. It is
            // only filled when the report button was pressed and the user confirmed.
            // Dictionary.Add throws on a repeated key, so every key below must stay distinct.
            Dictionary<string, string> QResultset = new Dictionary<string, string>();
            // Holds five case-group flags for the report. Each key must be added exactly once:
            // either all five as true when the all-cases checkbox is ticked, or one set inside the
            // second switch when it is not. Adding in both places would throw on duplicate keys.
            Dictionary<string, bool > JudgeCSetting = new Dictionary<string, bool>();


            // Only parsing is guarded. An empty or non-numeric box makes double.Parse throw, and
            // the method returns after the message before any label is changed.
            try
            {
            // Inputs are rounded before use, and Math.Round defaults to round-half-to-even. So
            // 2.6505 becomes 2.65 or 2.651 depending on its binary value, and an exact 0.125
            // rounded to 2 places gives 0.12.
            Gs = Math.Round(double.Parse(textBox_土粒子の真比重.Text), 3);
            w = Math.Round(double.Parse(textBox_地山の含水比.Text), 2);
            S1 = Math.Round(double.Parse(textBox_礫分.Text), 2);
            S2 = Math.Round(double.Parse(textBox_砂分.Text), 2);
            S3 = Math.Round(double.Parse(textBox_粘土分.Text), 2);
            Bs = Math.Round(double.Parse(textBox_掘進機外径.Text), 3);
            ρ0 = Math.Round(double.Parse(textBox_清水比重.Text), 3);
            ρ1 = Math.Round(double.Parse(textBox_送泥水比重.Text), 3);
            d1 = Math.Round(double.Parse(textBox_送泥管管径.Text), 4);
            d2 = Math.Round(double.Parse(textBox_排泥管管径.Text), 4);
            k = Math.Round(double.Parse(textbox_粒径濃度定数.Text), 3);
            g = Math.Round(double.Parse(textBox_重力加速度.Text), 3);
            // Rounded to a whole number, so a roughness of 110.4 is used as 110.
            C = Math.Round(double.Parse(textBox_粗度係数.Text), 0);
            H = Math.Round(double.Parse(textBox_土被り.Text), 3);
            Lp = Math.Round(double.Parse(textBox_推進延長.Text), 3);
            ℓ = Math.Round(double.Parse(textBox_プラント立坑間距離.Text), 1);
            FL = Math.Round(double.Parse(textBox_直管相当長さ.Text), 1);
            h = Math.Round(double.Parse(textBox_プラント高さ.Text), 1);
            P1 = Math.Round(double.Parse(textBox_切羽水圧min.Text), 3);
            P2 = Math.Round(double.Parse(textBox_切羽水圧max.Text), 3);
            L1 = Math.Round(double.Parse(textBox_推進管長.Text), 2);
            v = Math.Round(double.Parse(textBox_掘進速度.Text), 2);
            C9 = Math.Round(double.Parse(textBox_比重調整_質量濃度.Text), 0);
            日進量 = Math.Round(double.Parse(textBox_日進量.Text), 2);
            }
            catch (Exception)
            {
                // Shown for any parse failure, including text the preview filter let through, such
                // as a lone "-" or "+".
                MessageBox.Show("未入力データが無いか確認してください。", "未入力データ確認", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // The three fractions are summed and rounded before the exact comparison. So 33.33 +
            // 33.33 + 33.34 passes despite floating-point error, while three times 33.33 gives
            // 99.99 and is refused.
            if (Math.Round(S1 + S2 + S3, 2) != 100)
            {
                MessageBox.Show("粒度構成の合計値が100％になるように入力してください。", "入力データ確認", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            //基本設計計算
            A = Math.Round(Math.PI / 4 * Math.Pow(Bs, 2), 3);
            // K is derived from the water content w and Gs after A, the machine face area, is
            // taken from Bs. For example, w = 30 and Gs = 2.65 give 1/1.3 × (1 − 1/2.65) =
            // 0.478955, then (1/0.521045 − 1)/1.65 × 100 = 55.71.
            K = Math.Round((1 / (1 - 1 / (1 + w / 100) * (1 - 1 / Gs)) - 1) / (Gs - 1) * 100, 2);
            q = Math.Round(A * v / 100, 3);
            G = Math.Round(q * K / 100, 3);
            
            // Pipe cross sections are rounded to 4 places. d2 = 0.1 gives a2 = 0.0079, and that
            // rounded value is what Q2 uses.
            a1 = Math.Round(Math.PI / 4 * Math.Pow(d1, 2), 4);
            a2 = Math.Round(Math.PI / 4 * Math.Pow(d2, 2), 4);
            // VL grows with the square root of d2 and of the relative excess density of the
            // solids. For k = 1, g = 9.8, d2 = 0.1, Gs = 2.65 and ρ0 = 1, the root of 3.234 gives
            // VL = 1.798.
            VL = Math.Round(k * Math.Sqrt(2 * g * d2 * ((Gs - ρ0) / ρ0)), 3);
            // Scaled by 60. Continuing the example, 0.0079 × 1.798 × 60 = 0.852.
            Q2 = Math.Round(a2 * VL * 60, 3);
            
            // The feed flow is the discharge flow less q, so with Q2 = 0.852 and q = 0.034, Q1 =
            // 0.818.
            Q1 = Math.Round(Q2 - q, 3);
            // Velocities are recomputed from π and the diameters rather than from the rounded a1
            // and a2, so they can differ slightly from Q/(a × 60).
            v1 = Math.Round(4 * Q1 / (Math.PI * Math.Pow(d1, 2) * 60), 3);
            v2 = Math.Round(4 * Q2 / (Math.PI * Math.Pow(d2, 2) * 60), 3);
            // C1_ is the feed's solid content by volume in percent. ρ1 = 1.10, ρ0 = 1 and Gs =
            // 2.65 give 0.1/1.65 × 100 = 6.06.
            C1_ = Math.Round((ρ1 - ρ0) / (Gs - ρ0) * 100, 2);
            // Flow-weighted mix of the feed's content and G counted at 100 percent. (6.06 × 0.818
            // + 100 × 0.019) / 0.852 gives 8.05.
            C2_ = Math.Round((C1_ * Q1 + 100 * G) / Q2, 2);
            // Converts the volume percent back to a density from a base of 1. 8.05 percent with Gs
            // = 2.65 and ρ0 = 1 gives 1.133.
            ρ2 = Math.Round(1 + C2_ * (Gs - ρ0) / 100, 3);
            // The velocity terms reduce to v1 to the power 1.85 and the diameter terms to d1 to
            // the power 7/6, with the result weighted by ρ1. A zero v1 makes both numerator and
            // denominator zero, so hf1 becomes NaN.
            hf1 = Math.Round(98.9 * Math.Pow(v1, 2) / (Math.Pow(C, 1.85) * Math.Pow(d1, 0.16666666666666666) * Math.Pow(v1, 0.15) * d1 * 2 * g) * ρ1, 3);
            hf2 = Math.Round(98.9 * Math.Pow(v2, 2) / (Math.Pow(C, 1.85) * Math.Pow(d2, 0.16666666666666666) * Math.Pow(v2, 0.15) * d2 * 2 * g) * ρ2, 3);
            // Labels show the figures at 3 decimals, though the report prints some of them again
            // with other formats.
            label_soudei_q_数値.Content = Q1.ToString("F3");
            label_soudei_v_数値.Content = v1.ToString("F3");
            label_haidei_q_数値.Content = Q2.ToString("F3");
            label_haidei_v_数値.Content = v2.ToString("F3");
            
            // The feed side multiplies hf1 by the summed lengths Lp, H, Bs, ℓ and FL. It subtracts
            // the depth H + Bs and adds P2 scaled by 0.1 and divided by ρ1.
            SIGMAH1 = Math.Round((Lp + H + Bs + ℓ + FL) * hf1 - (H + Bs) + Math.Pow(10, -1) * P2 / ρ1, 3);
            // The discharge side includes the plant height h both in its length and in its lift.
            // It adds the depth and subtracts P1 scaled by 0.1 and divided by ρ2, mirroring the
            // feed side with the signs reversed.
            SIGMAH2 = Math.Round((Lp + H + Bs + ℓ + h + FL) * hf2 + H + Bs + h - Math.Pow(10, -1) * P1 / ρ2, 3);
            label_soudei_h_数値.Content = SIGMAH1.ToString("F2");
            label_haidei_h_数値.Content = SIGMAH2.ToString("F2");
            
            // V0_r is always 15 × Q1 (12.27 for Q1 = 0.818). When the checkbox is ticked V0 is
            // fixed at 3 and V0_r is only reported, otherwise V0 takes V0_r.
            if (checkbox_低耐荷力選択.IsChecked == true)
                { V0_r = Math.Round(10 * Q1 * 1.5, 2); V0 = 3; }
                else
                { V0_r = Math.Round(10 * Q1 * 1.5, 2); V0 = V0_r; }

            label_Ｖ0set.Content = "Ｖ0 ＝ " + V0.ToString("F2") + " (m3)";

            //物質収支設計計算
            W0 = Math.Round(V0 * ρ1, 2);
            C0 = Math.Round(Gs * (ρ1 - ρ0) / (ρ1 * (Gs - ρ0)) * 100, 2);
            Wa0 = Math.Round(W0 * C0 / 100, 2);
            Va0 = Math.Round(Wa0 / Gs, 2);
            Ww0 = Math.Round(W0 * (100 - C0) / 100, 2);
            // Water volume is taken equal to water mass throughout, so ρ0 is not used for the
            // water phase in any of the balances.
            Vw0 = Ww0;
            // Mass and volume are rebuilt from the rounded parts so each state adds up exactly.
            // With V0 = 3 and ρ1 = 1.1, Wa0 = 0.48, Va0 = 0.18 and Ww0 = 2.82, giving W0 = 3.30
            // and V0 = 3.00.
            W0 = Math.Round(Wa0 + Ww0, 2);
            // From here V0 is the rebuilt value used by α, Wac1, the z and x formulas, the tank
            // result and the consumable amounts.
            V0 = Va0 + Vw0;

            // T is the period for one pipe length, scaling with L1 over v. L1 = 2.43 and v = 3
            // give 81.00, and V1 = 0.818 × 81 = 66.26.
            T = Math.Round(L1 / v * 100, 2);
            V1 = Math.Round(Q1 * T, 2);
            W1 = Math.Round(V1 * ρ1, 2);
            C1 = Math.Round(Gs * (ρ1 - ρ0) / (ρ1 * (Gs - ρ0)) * 100, 2);
            Wa1 = Math.Round(W1 * C1 / 100, 2);
            Va1 = Math.Round(Wa1 / Gs, 2);
            Ww1 = Math.Round(W1 * (100 - C1) / 100, 2);
            Vw1 = Ww1;
            // As for state 0, W1 and V1 become the sum of their rounded parts. That V1 is the
            // value compared with V5 and used in α.
            W1 = Wa1 + Ww1;
            V1 = Va1 + Vw1;

            // The excavated volume per pipe is recomputed from Bs rather than from the rounded A.
            // Bs = 1.2 and L1 = 2.43 give 2.75.
            V2 = Math.Round(Math.PI / 4 * Math.Pow(Bs, 2) * L1, 2);
            // γt is the bulk density from w and Gs. w = 30 and Gs = 2.65 give 130 / 67.736 =
            // 1.919.
            γt = Math.Round((w + 100) / (w + 100 / Gs), 3);
            W2 = Math.Round(V2 * γt, 2);
            // W2 (5.28 in the example) splits by the water content into solids 5.28/1.3 = 4.06 and
            // water 5.28 × 30/130 = 1.22.
            Wa2 = Math.Round(W2 * 100 / (100 + w), 2);
            Va2 = Math.Round(Wa2 / Gs, 2);
            Ww2 = Math.Round(W2 * w / (100 + w), 2);
            Vw2 = Ww2;
            W2 = Wa2 + Ww2;
            V2 = Va2 + Vw2;

            // Each fraction is rounded on its own, so Wr2 + Ws2 + Wc2 can differ from Wa2 by a few
            // hundredths.
            Wr2 = Math.Round(Wa2 * S1 / 100, 2);
            Vr2 = Math.Round(Wr2 / Gs, 2);
            Ws2 = Math.Round(Wa2 * S2 / 100, 2);
            Vs2 = Math.Round(Ws2 / Gs, 2);
            Wc2 = Math.Round(Wa2 * S3 / 100, 2);
            Vc2 = Math.Round(Wc2 / Gs, 2);

            // State 3 is the sum of the feed per pipe (state 1) and the excavated ground (state
            // 2), in both mass and volume.
            Wa3 = Wa1 + Wa2;
            Va3 = Va1 + Va2;
            Ww3 = Ww1 + Ww2;
            Vw3 = Vw1 + Vw2;
            W3 = Wa3 + Ww3;
            V3 = Va3 + Vw3;
            // ρ3 is mass over volume, and C3 is the solid share by mass in percent.
            ρ3 = Math.Round(W3 / V3, 3);
            C3 = Math.Round(Wa3 / W3 * 100, 2);

            Wr3 = Wr2;
            Vr3 = Vr2;
            Ws3 = Ws2;
            Vs3 = Vs2;
            // All feed solids Wa1 are counted with the clay fraction, while gravel and sand in
            // state 3 come only from the ground.
            Wc3 = Wa1 + Wc2;
            Vc3 = Va1 + Vc2;

            Wr4 = Wr2;
            Vr4 = Vr2;
            Ws4 = Ws2;
            Vs4 = Vs2;
            // The liquid held on the separated coarse solids is taken as 10 percent of gravel mass
            // plus 40 percent of sand mass, with its fine-solid share equal to Wc3 / (Ww3 + Wc3).
            // For example, Wr4 = 0.5, Ws4 = 1.5 and a share of 0.2 give (0.05 + 0.6) × 0.2 = 0.13.
            Wc4 = Math.Round((Wr4 * 0.1 + Ws4 * 0.4) * Wc3 / (Ww3 + Wc3), 2);
            Vc4 = Math.Round(Wc4 / Gs, 2);
            Wa4 = Wr4 + Ws4 + Wc4;
            Va4 = Vr4 + Vs4 + Vc4;
            // The rest of that held liquid is water, so Wc4 + Ww4 equals 0.1·Wr4 + 0.4·Ws4 up to
            // rounding.
            Ww4 = Math.Round(Wr4 * 0.1 + Ws4 * 0.4 - Wc4, 2);
            Vw4 = Ww4;
            W4 = Wa4 + Ww4;
            V4 = Va4 + Vw4;
            // Unlike ρ3 and ρ5, this value is water mass over solid mass in percent, not mass over
            // volume.
            ρ4 = Math.Round(Ww4 / Wa4 * 100, 3);

            // State 5 is what remains of state 3 after state 4 is taken out. Its solid volume is
            // recomputed from Wa5/Gs instead of Va3 − Va4.
            Wa5 = Wa3 - Wa4;
            Va5 = Math.Round(Wa5 / Gs, 2);
            Ww5 = Ww3 - Ww4;
            Vw5 = Ww5;
            W5 = Wa5 + Ww5;
            V5 = Va5 + Vw5;
            ρ5 = Math.Round(W5 / V5, 3);
            C5 = Math.Round(Wa5 / W5 * 100, 2);

            // Wac1 and Wwc1 split a volume V0 at the feed density and mass share C1 into solids
            // and water.
            Wac1 = Math.Round(V0 * ρ1 * C1 / 100, 2);
            Wwc1 = Math.Round(V0 * ρ1 * (100 - C1) / 100, 2);
            // α is the number of V0 volumes in one pipe's feed, for example 66.26 / 3.00 = 22.087.
            α = Math.Round(V1 / V0, 3);
            // The solids and water gained per pipe (state 5 minus state 1) are spread over α
            // volumes of V0 to give the state marked c. Its density ρc and mass share Cc are what
            // the case choice compares against.
            Wac2 = Math.Round(Wac1 + (Wa5 - Wa1) / α, 2);
            Vac2 = Math.Round(Wac2 / Gs, 2);
            Wwc2 = Math.Round(Wwc1 + (Ww5 - Ww1) / α, 2);
            Vwc2 = Wwc2;
            Wc = Wac2 + Wwc2;
            Vc = Vac2 + Vwc2;
            ρc = Math.Round(Wc / Vc, 3);
            Cc = Math.Round(Wac2 / Wc * 100, 2);

            // x, y and z are only assigned in some branches but are always written to the report,
            // so they start at zero.
            x = 0;
            y = 0;
            z = 0;
            // ρ9 is the density of equal masses of solids and water. Mass 2 in volume 1/Gs + 1
            // gives 2Gs/(Gs + 1), which is 1.452 for Gs = 2.65.
            ρ9 = Math.Round(2 * Gs / (Gs + 1), 3);

            //比重調整ケースの判断
            CaseCode = 0;
            // These are exact comparisons of rounded doubles, so the "equal" digits (Cases 2, 5
            // and 8) are only chosen when the values match exactly.
            if (ρ1 < ρc)
            { CaseCode += 1; }
            else if (ρ1 == ρc)
            { CaseCode += 2; }
            else if (ρ1 > ρc)
            { CaseCode += 3; }

            // For ordinary numbers one of the three tests always holds. A digit is left at zero
            // only when a compared value is NaN, which sends the second switch to its default
            // branch.
            if (V1 < V5)
            { CaseCode += 10; }
            else if (V1 == V5)
            { CaseCode += 20; }
            else if (V1 > V5)
            { CaseCode += 30; }

            // All nine highlights are cleared first so that the highlight from a previous run does
            // not remain beside the new one.
            label_比重調整case1.Background = new SolidColorBrush(Colors.White);
            label_比重調整case2.Background = new SolidColorBrush(Colors.White);
            label_比重調整case3.Background = new SolidColorBrush(Colors.White);
            label_比重調整case4.Background = new SolidColorBrush(Colors.White);
            label_比重調整case5.Background = new SolidColorBrush(Colors.White);
            label_比重調整case6.Background = new SolidColorBrush(Colors.White);
            label_比重調整case7.Background = new SolidColorBrush(Colors.White);
            label_比重調整case8.Background = new SolidColorBrush(Colors.White);
            label_比重調整case9.Background = new SolidColorBrush(Colors.White);

            // The case number is (tens − 1) × 3 + ones. So the V1/V5 comparison picks the row of
            // three and ρ1/ρc picks within it, for example 21 giving Case 4 and 33 giving Case 9.
            switch (CaseCode)
            {
                case 11:
                    label_比重調整case1.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 1";
                    break;
                case 12:
                    label_比重調整case2.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 2";
                    break;
                case 13:
                    label_比重調整case3.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 3";
                    break;
                case 21:
                    label_比重調整case4.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 4";
                    break;
                case 22:
                    label_比重調整case5.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 5";
                    break;
                case 23:
                    label_比重調整case6.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 6";
                    break;
                case 31:
                    label_比重調整case7.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 7";
                    break;
                case 32:
                    label_比重調整case8.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 8";
                    break;
                case 33:
                    label_比重調整case9.Background = new SolidColorBrush(Colors.Gray);
                    比重調整ケース = "Case 9";
                    break;
            }

            // The four deciding values are shown beside the case table in the formats used for
            // their comparison.
            label_caseＶ1.Content = "Ｖ1 ＝ " + V1.ToString("F2") + " (m3/本)";
            label_caseＶ5.Content = "Ｖ5 ＝ " + V5.ToString("F2") + " (m3/本)";
            label_caseρ1.Content = "ρ1 ＝ " + ρ1.ToString("F3");
            label_caseρc.Content = "ρc ＝ " + ρc.ToString("F3");

            //全ケース出力
            if (checkbox_出力case選択.IsChecked == true)
            {
                // With the all-cases box ticked every flag is added here, and each branch below
                // skips its own adds because of the IsChecked == false tests.
                JudgeCSetting.Add("CASE_14", true);
                JudgeCSetting.Add("CASE_25", true);
                JudgeCSetting.Add("CASE_36", true);
                JudgeCSetting.Add("CASE_7", true);
                JudgeCSetting.Add("CASE_89", true);
            }

            switch (CaseCode)
            {
                case 11:
                case 21:
                    // z solves (V0 − z)·ρc + z·ρ0 = V0·ρ1, a volume at ρ0 taking the place of the
                    // same volume at ρc. With ρ1 = 1.10, ρc = 1.15, ρ0 = 1.00 and V0 = 3 it gives
                    // (−0.15)/(−0.15) = 1.00.
                    z = Math.Round((ρ1 - ρc) * V0 / (ρ0 - ρc), 2);
                    a_ = z;
                    // Here V5 is at least V1, so b_ is zero or positive, and it is exactly zero in
                    // Case 4.
                    b_ = Math.Round((V5 - V1) / α, 2);
                    c_ = 0;
                    d_ = z;
                        if (checkbox_出力case選択.IsChecked == false)
                        {
                            JudgeCSetting.Add("CASE_14", true);
                            JudgeCSetting.Add("CASE_25", false);
                            JudgeCSetting.Add("CASE_36", false);
                            JudgeCSetting.Add("CASE_7", false);
                            JudgeCSetting.Add("CASE_89", false);
                        }
                    break;

                case 12:
                case 22:
                    // With ρ1 equal to ρc no volume at another density is needed, so only b_ is
                    // set.
                    a_ = 0;
                    b_ = Math.Round((V5 - V1) / α, 2);
                    c_ = 0;
                    d_ = 0;
                        if (checkbox_出力case選択.IsChecked == false)
                        {
                            JudgeCSetting.Add("CASE_14", false);
                            JudgeCSetting.Add("CASE_25", true);
                            JudgeCSetting.Add("CASE_36", false);
                            JudgeCSetting.Add("CASE_7", false);
                            JudgeCSetting.Add("CASE_89", false);
                        }
                    break;

                case 13:
                case 23:
                    // Same balance as Case 1 with ρ9 in place of ρ0. ρ1 = 1.10, ρc = 1.05 and ρ9 =
                    // 1.452 give 0.15/0.402 = 0.37.
                    z = Math.Round((ρ1 - ρc) * V0 / (ρ9 - ρc), 2);
                    a_ = z;
                    b_ = Math.Round((V5 - V1) / α, 2);
                    c_ = z;
                    d_ = 0;
                        if (checkbox_出力case選択.IsChecked == false)
                        {
                            JudgeCSetting.Add("CASE_14", false);
                            JudgeCSetting.Add("CASE_25", false);
                            JudgeCSetting.Add("CASE_36", true);
                            JudgeCSetting.Add("CASE_7", false);
                            JudgeCSetting.Add("CASE_89", false);
                        }
                    break;

                case 31:
                case 32:
                case 33:
                    if (CaseCode == 31)
                    {
                        // y is the excess of V1 over V5 in units of V0. Algebraically, z is the
                        // Case 1 volume V0(ρ1 − ρc)/(ρ0 − ρc) minus y, which makes d_ = z + y
                        // equal that volume.
                        y = Math.Round((V1 - V5) / α, 2);
                        z = Math.Round(((ρ1 - ρc) * V0 + (ρc - ρ0) * y) / (ρ0 - ρc), 2);

                        // A negative z means y exceeds the Case 1 volume. Only a z of zero or more
                        // keeps Case 7, and the break inside this block leaves the switch.
                        if (z >= 0)
                        {
                            a_ = z;
                            b_ = 0;
                            c_ = 0;
                            d_ = z + y;
                            if (checkbox_出力case選択.IsChecked == false)
                            {
                                JudgeCSetting.Add("CASE_14", false);
                                JudgeCSetting.Add("CASE_25", false);
                                JudgeCSetting.Add("CASE_36", false);
                                JudgeCSetting.Add("CASE_7", true);
                                JudgeCSetting.Add("CASE_89", false);
                            }
                            break;
                        }

                        //Case 7が成立しない場合はCase 8/9として計算
                        label_比重調整case7.Background = new SolidColorBrush(Colors.White);
                        label_比重調整case8.Background = new SolidColorBrush(Colors.Gray);
                        Case7不成立 = true;
                    }

                    // x solves (V0 − y)·ρc + x·ρ9 + (y − x)·ρ0 = V0·ρ1, splitting the volume y
                    // between a share at ρ9 and the rest at ρ0.
                    y = Math.Round((V1 - V5) / α, 2);
                    x = Math.Round(((ρ1 - ρc) * V0 + (ρc - ρ0) * y) / (ρ9 - ρ0), 2);
                    // When x fits inside y the split is used directly, so c_ + d_ equals y.
                    if (x <= y)
                    {
                        a_ = 0;
                        b_ = 0;
                        c_ = x;
                        d_ = y - x;
                    }
                    else
                    {
                        // Otherwise z is V0(ρ1 − ρc)/(ρ9 − ρc) minus y, and c_ = z + y carries
                        // that whole volume at ρ9.
                        z = Math.Round(((ρ1 - ρc) * V0 + (ρc - ρ9) * y) / (ρ9 - ρc), 2);
                        a_ = z;
                        b_ = 0;
                        c_ = z + y;
                        d_ = 0;
                    }

                        // After a failed Case 7 both CASE_7 and CASE_89 are flagged true.
                        if (checkbox_出力case選択.IsChecked == false)
                        {
                            JudgeCSetting.Add("CASE_14", false);
                            JudgeCSetting.Add("CASE_25", false);
                            JudgeCSetting.Add("CASE_36", false);
                            if (Case7不成立)
                            {
                                JudgeCSetting.Add("CASE_7", true);
                            }
                            else
                            {
                                JudgeCSetting.Add("CASE_7", false);
                            }
                            JudgeCSetting.Add("CASE_89", true);
                        }
                        break;

                // Reached only when a comparison involved NaN. Here no flags are added, and the
                // branch waits on console input.
                default:
                    a_ = 0;
                    b_ = 0;
                    c_ = 0;
                    d_ = 0;
                    Console.Out.WriteLine("×××どのケースにも該当しません×××。Enterを押してください。");
                    Console.In.ReadLine();
                    break;
            }

            // a, c and d are multiplied back by α, while b is taken as it stands. For example, a_
            // = 1.00 with α = 22.087 gives a = 22.09.
            a = Math.Round(a_ * α, 2);
            b = Math.Round(b_, 2);
            c = Math.Round(c_ * α, 2);
            d = Math.Round(d_ * α, 2);

            // The solids in volume a use the c-state density and mass share, and the remainder of
            // the volume is water with mass equal to volume.
            Va7 = Math.Round(a * ρc * Cc / Gs / 100, 2);
            Wa7 = Math.Round(Va7 * Gs, 2);
            Vw7 = a - Va7;
            Ww7 = Vw7;
            W7 = Wa7 + Ww7;
            V7 = Va7 + Vw7;

            // Volume b is split the same way as a, using ρc and Cc.
            Va8 = Math.Round(b * ρc * Cc / Gs / 100, 2);
            Wa8 = Math.Round(Va8 * Gs, 2);
            Vw8 = b - Va8;
            Ww8 = Vw8;
            W8 = Wa8 + Ww8;
            V8 = Va8 + Vw8;

            // Volume c uses ρ9 and the entered mass share C9 instead of the c-state values.
            Va9 = Math.Round(c * ρ9 * C9 / Gs / 100, 2);
            Wa9 = Math.Round(Va9 * Gs, 2);
            Vw9 = c - Va9;
            Ww9 = Vw9;
            W9 = Wa9 + Ww9;
            V9 = Va9 + Vw9;

            // Volume d is pure water, so its mass equals its volume.
            V10 = d;
            W10 = V10;

            // State 11 is the sum of states 7 and 8. V11 feeds the sedimentation tank figure and
            // the disposed water.
            Wa11 = Wa7 + Wa8;
            Va11 = Va7 + Va8;
            Ww11 = Ww7 + Ww8;
            Vw11 = Vw7 + Vw8;
            W11 = Wa11 + Ww11;
            V11 = Va11 + Vw11;
            ρ11 = Math.Round(W11 / V11, 3);
            C11 = Math.Round(Wa11 / W11 * 100, 2);

            //追加計算
            W14 = Math.Round((-1) * (Ww9 + W10), 2);
            V14 = W14;

            //泥水処理装置
            Result_SyorisuiryouSet = Math.Ceiling(100 * (V3 * (v / 100 / L1))) / 100;
            label_syorisuiryou_数値.Content = Result_SyorisuiryouSet.ToString("F2");
            // Same as above with an extra factor of 60, applied to the solids removed in state 4.
            Result_SyorikansaryouSet = Math.Ceiling(100 * (Wa4 * (v / 100 * 60 / L1))) / 100;
            label_syorikansaryou_数値.Content = Result_SyorikansaryouSet.ToString("F2");
            Result_ChouseisouSet = V0;
            label_chouseisou_数値.Content = Result_ChouseisouSet.ToString("F2");
            // Pipes per day. 日進量 = 12 with L1 = 2.43 gives 4.94, which scales V11 for the
            // sedimentation tank.
            推進管本数 = Math.Round(日進量 / L1, 2);
            Result_TindensouSet = Math.Ceiling(100 * (V11 * 推進管本数)) / 100;

            // With the checkbox ticked the two tank labels show a dash, but the values are still
            // computed and still sent to the report.
            if (checkbox_低耐荷力選択.IsChecked == true)
            {
                label_tindensou_数値.Content = "－";
            }
            else
            {
                label_tindensou_数値.Content = Result_TindensouSet.ToString("F2");
            }

            Result_SeisuisouSet = V10;

            if (checkbox_低耐荷力選択.IsChecked == true)
                label_seisuisou_数値.Content = "－";
            else
                label_seisuisou_数値.Content = Result_SeisuisouSet.ToString("F2");

            //泥水処分量
            dis_soil = Math.Round(Va4 * Lp / L1, 2);
            label_hasseido_数値.Content = dis_soil.ToString("F2");
            // The initial amounts are fixed multiples of V0: 0.3, 50, 1 and 0.9. The bentonite
            // total has no per-pipe part.
            clay_i = Math.Round(0.3 * V0, 2);
            bent_i = Math.Round(50 * V0, 2);
            cmc_i = Math.Round(1 * V0, 2);
            water_i = Math.Round(0.9 * V0, 2);
            clay_s = Math.Round(Wa9 * Lp / L1, 2);
            // CMC per pipe is taken as 1 per unit of the combined volumes c and d.
            cmc_s = Math.Round((V9 + V10) * 1 * Lp / L1, 2);
            water_s = Math.Round(V10 * Lp / L1, 2);
            clay_t = clay_i + clay_s;
            label_clay_数値.Content = clay_t.ToString("F2");
            bent_t = bent_i;
            label_bentonite_数値.Content = bent_t.ToString("F2");
            cmc_t = cmc_i + cmc_s;
            label_cmc_数値.Content = cmc_t.ToString("F2");
            water_t = water_i + water_s;
            label_water_数値.Content = water_t.ToString("F2");
            // The disposed slurry is the initial V0 plus V11 for every pipe length.
            dis_water = Math.Round(V0 + V11 * Lp / L1, 2);
            label_deisui_数値.Content = dis_water.ToString("F2");


            // Both the calculate and report buttons run the whole calculation and update the
            // labels. Only the report button, matched by control name, goes on to build the
            // document.
            if (ButtonName == "Button_計算書出力")
            {
                Button_計算書出力.Background = new SolidColorBrush(Colors.Yellow);
                Button_計算書出力.Content = "ファイル出力中";

                if (MessageBox.Show("計算書を出力しますか？", "出力確認", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // Keys must match the template's placeholders as written. Some keys carry a
                    // variable of another name: "Lp" holds ℓ, "ℓ" holds FL, "L" holds Lp and "FL"
                    // holds k.
                    QResultset.Add("計算書タイトル欄", textBox_タイトル.Text);
                    QResultset.Add("呼び径", textBox_管種管径.Text);
                    QResultset.Add("C", C.ToString("F0"));
                    QResultset.Add("h", h.ToString("F1"));
                    QResultset.Add("Lp", ℓ.ToString("F1"));
                    QResultset.Add("ℓ", FL.ToString("F1"));
                    QResultset.Add("bent_i", bent_i.ToString("F1"));
                    QResultset.Add("cmc_i", cmc_i.ToString("F1"));
                    QResultset.Add("water_i", water_i.ToString("F1"));
                    QResultset.Add("cmc_s", cmc_s.ToString("F1"));
                    QResultset.Add("water_s", water_s.ToString("F1"));
                    QResultset.Add("bent_t", bent_t.ToString("F1"));
                    QResultset.Add("cmc_t", cmc_t.ToString("F1"));
                    QResultset.Add("water_t", water_t.ToString("F1"));
                    QResultset.Add("一次処理機V3", Result_SyorisuiryouSet.ToString("F1"));
                    QResultset.Add("一次処理機Wa4", Result_SyorikansaryouSet.ToString("F1"));
                    QResultset.Add("調整槽容量V0", Result_ChouseisouSet.ToString("F1"));
                    QResultset.Add("沈殿槽容量V11", Result_TindensouSet.ToString("F1"));
                    QResultset.Add("推進管本数", 推進管本数.ToString("F1"));
                    QResultset.Add("清水槽容量V10", Result_SeisuisouSet.ToString("F1"));
                    QResultset.Add("g", g.ToString("F2"));
                    QResultset.Add("K", K.ToString("F2"));
                    QResultset.Add("w", w.ToString("F2"));
                    QResultset.Add("S1", S1.ToString("F2"));
                    QResultset.Add("S2", S2.ToString("F2"));
                    QResultset.Add("S3", S3.ToString("F2"));
                    QResultset.Add("L1", L1.ToString("F2"));
                    QResultset.Add("v", v.ToString("F2"));
                    QResultset.Add("C1_", C1_.ToString("F2"));
                    QResultset.Add("C2_", C2_.ToString("F2"));
                    QResultset.Add("T", T.ToString("F2"));
                    QResultset.Add("V1", V1.ToString("F2"));
                    QResultset.Add("C1", C1.ToString("F2"));
                    QResultset.Add("V0", V0.ToString("F2"));
                    QResultset.Add("V0_r", V0_r.ToString("F2"));
                    QResultset.Add("W0", W0.ToString("F2"));
                    QResultset.Add("C0", C0.ToString("F2"));
                    QResultset.Add("Wa0", Wa0.ToString("F2"));
                    QResultset.Add("Va0", Va0.ToString("F2"));
                    QResultset.Add("Ww0", Ww0.ToString("F2"));
                    QResultset.Add("Vw0", Vw0.ToString("F2"));
                    QResultset.Add("W1", W1.ToString("F2"));
                    QResultset.Add("Wa1", Wa1.ToString("F2"));
                    QResultset.Add("Va1", Va1.ToString("F2"));
                    QResultset.Add("Ww1", Ww1.ToString("F2"));
                    QResultset.Add("Vw1", Vw1.ToString("F2"));
                    QResultset.Add("V2", V2.ToString("F2"));
                    QResultset.Add("W2", W2.ToString("F2"));
                    QResultset.Add("Wa2", Wa2.ToString("F2"));
                    QResultset.Add("Va2", Va2.ToString("F2"));
                    QResultset.Add("Ww2", Ww2.ToString("F2"));
                    QResultset.Add("Vw2", Vw2.ToString("F2"));
                    QResultset.Add("Wr2", Wr2.ToString("F2"));
                    QResultset.Add("Vr2", Vr2.ToString("F2"));
                    QResultset.Add("Ws2", Ws2.ToString("F2"));
                    QResultset.Add("Vs2", Vs2.ToString("F2"));
                    QResultset.Add("Wc2", Wc2.ToString("F2"));
                    QResultset.Add("Vc2", Vc2.ToString("F2"));
                    QResultset.Add("Wa3", Wa3.ToString("F2"));
                    QResultset.Add("Va3", Va3.ToString("F2"));
                    QResultset.Add("Ww3", Ww3.ToString("F2"));
                    QResultset.Add("Vw3", Vw3.ToString("F2"));
                    QResultset.Add("W3", W3.ToString("F2"));
                    QResultset.Add("V3", V3.ToString("F2"));
                    QResultset.Add("C3", C3.ToString("F2"));
                    QResultset.Add("C5", C5.ToString("F2"));
                    QResultset.Add("Wr3", Wr3.ToString("F2"));
                    QResultset.Add("Vr3", Vr3.ToString("F2"));
                    QResultset.Add("Ws3", Ws3.ToString("F2"));
                    QResultset.Add("Vs3", Vs3.ToString("F2"));
                    QResultset.Add("Wc3", Wc3.ToString("F2"));
                    QResultset.Add("Vc3", Vc3.ToString("F2"));
                    QResultset.Add("Wr4", Wr4.ToString("F2"));
                    QResultset.Add("Vr4", Vr4.ToString("F2"));
                    QResultset.Add("Ws4", Ws4.ToString("F2"));
                    QResultset.Add("Vs4", Vs4.ToString("F2"));
                    QResultset.Add("Wc4", Wc4.ToString("F2"));
                    QResultset.Add("Vc4", Vc4.ToString("F2"));
                    QResultset.Add("Wa4", Wa4.ToString("F2"));
                    QResultset.Add("Va4", Va4.ToString("F2"));
                    QResultset.Add("Ww4", Ww4.ToString("F2"));
                    QResultset.Add("Vw4", Vw4.ToString("F2"));
                    QResultset.Add("W4", W4.ToString("F2"));
                    QResultset.Add("V4", V4.ToString("F2"));
                    QResultset.Add("Wa5", Wa5.ToString("F2"));
                    QResultset.Add("Va5", Va5.ToString("F2"));
                    QResultset.Add("Ww5", Ww5.ToString("F2"));
                    QResultset.Add("Vw5", Vw5.ToString("F2"));
                    QResultset.Add("W5", W5.ToString("F2"));
                    QResultset.Add("V5", V5.ToString("F2"));
                    QResultset.Add("Wac1", Wac1.ToString("F2"));
                    QResultset.Add("Wwc1", Wwc1.ToString("F2"));
                    QResultset.Add("Wac2", Wac2.ToString("F2"));
                    QResultset.Add("Wwc2", Wwc2.ToString("F2"));
                    QResultset.Add("Vac2", Vac2.ToString("F2"));
                    QResultset.Add("Vwc2", Vwc2.ToString("F2"));
                    QResultset.Add("Wc", Wc.ToString("F2"));
                    QResultset.Add("Vc", Vc.ToString("F2"));
                    QResultset.Add("a", a.ToString("F2"));
                    QResultset.Add("b", b.ToString("F2"));
                    QResultset.Add("c", c.ToString("F2"));
                    QResultset.Add("d", d.ToString("F2"));
                    QResultset.Add("x", x.ToString("F2"));
                    QResultset.Add("y", y.ToString("F2"));
                    QResultset.Add("z", z.ToString("F2"));
                    QResultset.Add("a_", a_.ToString("F2"));
                    QResultset.Add("b_", b_.ToString("F2"));
                    QResultset.Add("c_", c_.ToString("F2"));
                    QResultset.Add("d_", d_.ToString("F2"));
                    QResultset.Add("Wa7", Wa7.ToString("F2"));
                    QResultset.Add("Va7", Va7.ToString("F2"));
                    QResultset.Add("Ww7", Ww7.ToString("F2"));
                    QResultset.Add("Vw7", Vw7.ToString("F2"));
                    QResultset.Add("W7", W7.ToString("F2"));
                    QResultset.Add("V7", V7.ToString("F2"));
                    QResultset.Add("Cc", Cc.ToString("F2"));
                    QResultset.Add("Wa8", Wa8.ToString("F2"));
                    QResultset.Add("Va8", Va8.ToString("F2"));
                    QResultset.Add("Ww8", Ww8.ToString("F2"));
                    QResultset.Add("Vw8", Vw8.ToString("F2"));
                    QResultset.Add("W8", W8.ToString("F2"));
                    QResultset.Add("V8", V8.ToString("F2"));
                    QResultset.Add("Wa9", Wa9.ToString("F2"));
                    QResultset.Add("Va9", Va9.ToString("F2"));
                    QResultset.Add("Ww9", Ww9.ToString("F2"));
                    QResultset.Add("Vw9", Vw9.ToString("F2"));
                    QResultset.Add("W9", W9.ToString("F2"));
                    QResultset.Add("V9", V9.ToString("F2"));
                    QResultset.Add("C9", C9.ToString("F2"));
                    QResultset.Add("W10", W10.ToString("F2"));
                    QResultset.Add("V10", V10.ToString("F2"));
                    QResultset.Add("Wa11", Wa11.ToString("F2"));
                    QResultset.Add("Va11", Va11.ToString("F2"));
                    QResultset.Add("Ww11", Ww11.ToString("F2"));
                    QResultset.Add("Vw11", Vw11.ToString("F2"));
                    QResultset.Add("W11", W11.ToString("F2"));
                    QResultset.Add("V11", V11.ToString("F2"));
                    QResultset.Add("C11", C11.ToString("F2"));
                    QResultset.Add("W14", W14.ToString("F2"));
                    QResultset.Add("V14", V14.ToString("F2"));
                    QResultset.Add("日進量", 日進量.ToString("F2"));
                    QResultset.Add("dis_soil", dis_soil.ToString("F2"));
                    QResultset.Add("dis_water", dis_water.ToString("F2"));
                    QResultset.Add("clay_s", clay_s.ToString("F2"));
                    QResultset.Add("Gs", Gs.ToString("F3"));
                    QResultset.Add("A", A.ToString("F3"));
                    QResultset.Add("Bs", Bs.ToString("F3"));
                    QResultset.Add("H", H.ToString("F3"));
                    QResultset.Add("L", Lp.ToString("F3"));
                    QResultset.Add("FL", k.ToString("F3"));
                    QResultset.Add("q", q.ToString("F3"));
                    QResultset.Add("Q1", Q1.ToString("F3"));
                    QResultset.Add("Q2", Q2.ToString("F3"));
                    QResultset.Add("hf1", hf1.ToString("F3"));
                    QResultset.Add("hf2", hf2.ToString("F3"));
                    QResultset.Add("ΣH1", SIGMAH1.ToString("F3"));
                    QResultset.Add("ΣH2", SIGMAH2.ToString("F3"));
                    QResultset.Add("G", G.ToString("F3"));
                    QResultset.Add("v1", v1.ToString("F3"));
                    QResultset.Add("v2", v2.ToString("F3"));
                    QResultset.Add("P1", P1.ToString("F3"));
                    QResultset.Add("P2", P2.ToString("F3"));
                    QResultset.Add("VL", VL.ToString("F3"));
                    QResultset.Add("γt", γt.ToString("F3"));
                    QResultset.Add("ρ0", ρ0.ToString("F3"));
                    QResultset.Add("ρ1", ρ1.ToString("F3"));
                    QResultset.Add("ρ2", ρ2.ToString("F3"));
                    QResultset.Add("ρ3", ρ3.ToString("F3"));
                    QResultset.Add("ρ4", ρ4.ToString("F3"));
                    QResultset.Add("ρ5", ρ5.ToString("F3"));
                    QResultset.Add("α", α.ToString("F3"));
                    QResultset.Add("ρ9", ρ9.ToString("F3"));
                    QResultset.Add("ρ11", ρ11.ToString("F3"));
                    QResultset.Add("ρc", ρc.ToString("F3"));
                    QResultset.Add("vm", (v / 100).ToString("F3"));
                    QResultset.Add("clay_i", clay_i.ToString("F3"));
                    QResultset.Add("clay_t", clay_t.ToString("F3"));
                    QResultset.Add("d1", d1.ToString("F4"));
                    QResultset.Add("d2", d2.ToString("F4"));
                    QResultset.Add("a1", a1.ToString("F4"));
                    QResultset.Add("a2", a2.ToString("F4"));
                    // Empty when the default branch ran, and "Case 7" after a failed Case 7.
                    QResultset.Add("case", 比重調整ケース);

                    // The output path and the template path are set on EditWord before Edit is
                    // called with both dictionaries.
                    EditWord editWord = new EditWord();
                    // The save dialog comes from Windows Forms, so the project needs that assembly
                    // alongside WPF.
                    System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.Title = "計算書ファイルの出力";


                    // Before any file has been loaded or a folder dropped, the dialog opens on the
                    // desktop.
                    if (FilePath == null)
                    {saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);}
                    else
                    {saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(FilePath);}

                    // The report suggests the loaded data file's base name, so the PDF filter at
                    // index 2 can supply its own extension.
                    if (FilePath == null)
                    {saveFileDialog.FileName = InitialFile;}
                    else
                    {saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(FilePath);}

                    saveFileDialog.CheckFileExists = false;
                    saveFileDialog.AddExtension = true;
                    saveFileDialog.OverwritePrompt = true;
                    saveFileDialog.Filter = "すべてのファイル(*.*)|*.*|PDFファイル(*.pdf)|*.pdf";
                    saveFileDialog.FilterIndex = 2;

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        editWord.DocFile = saveFileDialog.FileName;
                        // The template is found beside the executable, not in the current working
                        // directory.
                        string Directry = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        editWord.TmpFile = Directry + @"\GDdeisuimin_basefile_V1.docx";
                        // Failures in Edit, such as a missing template, become a message and do
                        // not leave the handler.
                        try
                        {
                        editWord.Edit(QResultset, JudgeCSetting);
                        MessageBox.Show("計算書を出力しました。", "出力確認", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("計算書を出力できませんでした。\n" + ex.Message, "出力確認", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }

                    }
                }
                // Restores the button's look even when the first confirmation was cancelled.
                Button_計算書出力.Background = new SolidColorBrush(Colors.LightGray);
                Button_計算書出力.Content = "ファイル出力";
            }
        }

        /// <summary>
        /// テキストボックスへの入力制限.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The candidate text is the current text with the typed characters appended at the
            // end, whatever the caret position. Typing "-" before an existing "5" tests "5-",
            // which float.TryParse rejects.
            bool result = false;
            TextBox textBox = (TextBox)sender;

            float value;
            // float.TryParse uses the current culture. So "12." is accepted while typing, and a
            // letter such as "a" is refused.
            result = float.TryParse(textBox.Text + e.Text, out value);

            // A lone sign is allowed only into an empty box, since "-" by itself does not parse.
            // This is also why a box can reach the calculation holding text double.Parse refuses.
            result |= (textBox.Text.Length == 0 && (e.Text == "+" || e.Text == "-"));
            // Marking the event handled drops the keystroke. Pasted text does not pass through
            // this handler.
            e.Handled = !result;
        }

        /// <summary>
        /// データ保存ボタン押下.
        /// </summary>
        private void Button_DataSave_Click(object sender, RoutedEventArgs e)
        {
            // The file is built as one "prefix + value" line per FieldList row, in row order.
            List<string> list = new List<string>();

            //アプリケーションIDはグリッド登録フィールドから参照
            TextBox tb = (TextBox)this.FindName(FieldList[0, 1]);
            // The identity line is always written first, because InputDataRead rejects a file
            // whose first line differs.
            list.Add(FieldList[0, 0] + tb.Text);

            //他フィールドを１項目１行で書き出し.
            //試験的に空欄行を許容.
            for (int i = 1; i < FieldList.GetLength(0); i++)
            {
                // A checkbox writes its nullable IsChecked as "True" or "False", which is what the
                // loader compares against.
                if (FieldList[i, 2] == "check")
                {
                    CheckBox cb = (CheckBox)this.FindName(FieldList[i, 1]);
                    list.Add(FieldList[i, 0] + cb.IsChecked);
                }
                else
                {
                    // Numeric rows are written as typed, including empty text, which the loader
                    // later counts as a missing field.
                    TextBox textBox = (TextBox)this.FindName(FieldList[i, 1]);
                    list.Add(FieldList[i, 0] + textBox.Text);
                }
            }

            //保存用ファイルダイアログを開く
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // The dialog offers the loaded file's folder and full name, so saving again overwrites
            // it after the overwrite prompt.
            dialog.Title = "入力データファイルの保存";
            if (FilePath == null)
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
            else
            {
                dialog.InitialDirectory = System.IO.Path.GetDirectoryName(FilePath);
            }
            if (FilePath == null) { dialog.FileName = InitialFile;}             //初回保存用ファイル名
            else {dialog.FileName = System.IO.Path.GetFileName(FilePath); }　   //編集中ファイルは同一ファイル名
            dialog.CheckFileExists = false;
            dialog.AddExtension = true;
            dialog.OverwritePrompt = true;
            dialog.Filter = "すべてのファイル(*.*)|*.*|泥水物質収支計算(小口径)ファイル(*.txt)|*.txt";
            dialog.FilterIndex = 2;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // File.WriteAllLines writes UTF-8 text, which the StreamReader in InputDataRead
                // reads by default.
                System.IO.File.WriteAllLines(dialog.FileName, list);
                MessageBox.Show("入力データを保存しました。\n（未入力フィールドもエラーと見なさずに出力しています。）", "保存確認", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            }

            // FilePath and ChangeFlag are not changed here, so only InputDataRead and
            // Datainitialize reset them.
            this.Title = ApplicationTitle + " - " + System.IO.Path.GetFileName(dialog.FileName);
        }

        /// <summary>
        /// ウィンドウ内へドラッグ＆ドロップされたオブジェクトが存在するかどうか
        /// しかも存在するファイルのみを読み込み対象とする
        /// </summary>
        private void MainWindow_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Drops are offered as a copy only if every dragged path is an existing file.
            // File.Exists is false for folders.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                //ファイル名配列を取得
                string[] fileNames = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

                //順番にファイル名AAA.BBBから存在チェック
                foreach (string fileName in fileNames)
                {
                    //ディレクトリが含まれていた場合は問答無用で却下
                    if (System.IO.File.Exists(fileName) == false)
                    {
                        //1個でも存在しないファイルがあったら読み込みキャンセル
                        return;
                    }
                }
                // Reached only when no path failed the check above.
                e.Effects = System.Windows.DragDropEffects.Copy;
            }
            else
            {
                // Data that is not a file list cannot be dropped.
                e.Effects = System.Windows.DragDropEffects.None;
            }
            // Marking the event handled keeps the chosen effect from being overridden further
            // along the route. The early return above skips both this and the effect.
            e.Handled = true;
        }


        /// <summary>
        /// ウィンドウ内へドラッグ＆ドロップされたオブジェクトの読み込み処理
        /// </summary>
        private void MainWindow_DragDrop(object sender, System.Windows.DragEventArgs e)
        {
            //ファイル名配列を取得
            string[] fileNames = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

            //特定ファイル名を取得（最初の１つだけ）
            string InputFile = fileNames[0];

            //ファイル数が複数あった場合はメッセージを出して終了
            if (fileNames.Length > 1)
            {
                // Several files are refused as a whole, even though the first name was already
                // taken.
                MessageBox.Show("ファイルは１個のみ選択してください。", "入力確認", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            //簡単データの読み込み
            InputDataRead(InputFile);
        }

        /// <summary>
        /// ファイルデータ読み込みのメインルーチン
        /// </summary>
        private void InputDataRead(string openfile)
        {
            //新規リスト生成（インスタンス化）
            List<string> list = new List<string>();

            // Kept outside the read loop so the while condition can assign each line and test it
            // for null.
            string thisline = "";
            string thisvalstr = "";
            
            // A folder only sets where later dialogs open: FilePath becomes that folder plus
            // InitialFile and nothing is loaded.
            if (System.IO.Directory.Exists(openfile))
                {
                FilePath = openfile + @"\" + InitialFile;
                this.Title = ApplicationTitle;
                MessageBox.Show("データファイルの保存フォルダを下記のとおり割り当てました。"
                + "\n「" + openfile + "」"

                ,"入力確認", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
                }


            //制御用のフィールド
            int CheckingType = FieldList.GetLength(0);

            //ファイル読み込み&リスト化
            using (System.IO.StreamReader sr = new System.IO.StreamReader(openfile))
            {
                // The whole file is read into memory before any check, so an empty file gives an
                // empty list, which the identity check refuses.
                while ((thisline = sr.ReadLine()) != null)
                {
                    list.Add(thisline);
                }
            }

            //データアプリケーションのチェック（共通識別文字列を含んでいるか）
            if (list.Count == 0 || list[0] != FieldList[0, 0] + ApplicationID)
            {
                // Shown when the file is empty or its first line is not exactly "ApplicationID="
                // followed by ApplicationID.
                MessageBox.Show(ApplicationTitle + "のデータではないか、\nデータファイル１行目の識別行が不正に書き換えられています。\n読み込みを中止します。", "不適合データ確認", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Datainitialize may ask to discard current input. A cancel returns false and leaves
            // the window and FilePath untouched.
            if (Datainitialize())
            {
                //リスト中の各行数だけループ
                foreach (string str in list)
                {
                    // Every line is tested against every row. Contains matches the prefix anywhere
                    // in the line, and Replace then removes every occurrence of it, so a text
                    // value holding another row's prefix can fill that row too.
                    for (int i = 0;i < FieldList.GetLength(0); i++)
                    {
                        //読み込んだ行をどのフィールドに格納すべきかを判断して書き込み
                        if (str.Contains(FieldList[i, 0]))
                        {
                            //数値のみから成る値だけをフィールドにセット.
                            thisvalstr = str.Replace(FieldList[i, 0], "");
                            // Numeric rows take a value only if it parses as a double. "text" and
                            // "check" rows take any text, empty included.
                            double fx;
                            // CheckingType starts at the number of FieldList rows, including row
                            // 0, which is matched by the identity line.
                            if (double.TryParse(thisvalstr,out fx) || FieldList[i,2] != "")
                            {
                                if (FieldList[i,2] == "check")
                                {
                                    CheckBox cb = (CheckBox)this.FindName(FieldList[i, 1]);
                                    // Only the exact string "True" ticks the box. Anything else,
                                    // including an empty value, clears it.
                                    if (thisvalstr == "True") 
                                    {
                                        cb.IsChecked = true;
                                    }
                                    else 
                                    {
                                        cb.IsChecked = false;
                                    }
                                }
                                else
                                {
                                    ((TextBox)this.FindName(FieldList[i, 1])).Text = thisvalstr;
                                }
                                // Counts each accepted match down. A line that matches two rows,
                                // or a row repeated in the file, lowers the count more than once.
                                CheckingType -= 1;
                            }
                        }
                    }
                    // Set once per line with the same value, so the title ends up showing the
                    // loaded file name.
                    this.Title = ApplicationTitle + " - " + System.IO.Path.GetFileName(openfile);
                }

                // Rows whose value was empty or not numeric are left blank and counted here. With
                // all rows filled the count reaches zero and no message appears.
                if (CheckingType > 0)
                {
                    MessageBox.Show("不適合フィールドが " + CheckingType + " 箇所ありました。\n 未入力フィールドを確認してください。", "不適合データ確認", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                // Cleared after the controls were filled, so a freshly loaded file counts as
                // unchanged even if filling them raised the change handlers.
                ChangeFlag = false;
                // Later save and report dialogs default to this file's folder and name.
                FilePath = openfile;
            }
        }

        /// <summary>
        /// データ初期化作業
        /// </summary>
        private bool Datainitialize()
        {
            //既に入力したデータがある場合はワーニングを出して続行確認
            if (ChangeFlag)
            {
                // Asks only when something changed since the last load or reset.
                if (MessageBox.Show("入力中データを破棄しますか？", "初期化確認", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            //初期化作業
            for (int i = 3; i < FieldList.GetLength(0); i++)
            {
                ((TextBox)this.FindName(FieldList[i, 1])).Text = null;
            }

            // The loop above starts at row 3 and casts each control to TextBox, so every FieldList
            // row from index 3 on must name a text box. Rows 1 and 2 are the checkboxes reset
            // here, and the identity text box in row 0 keeps its text.
            checkbox_低耐荷力選択.IsChecked = false;
            checkbox_出力case選択.IsChecked = false;

            //解析結果の初期化
            label_Ｖ0set.Content = "Ｖ0＝【未計算】";

            // The nine case highlights and all result labels are reset to the not-yet-calculated
            // text.
            label_比重調整case1.Background = new SolidColorBrush(Colors.White);
            label_比重調整case2.Background = new SolidColorBrush(Colors.White);
            label_比重調整case3.Background = new SolidColorBrush(Colors.White);
            label_比重調整case4.Background = new SolidColorBrush(Colors.White);
            label_比重調整case5.Background = new SolidColorBrush(Colors.White);
            label_比重調整case6.Background = new SolidColorBrush(Colors.White);
            label_比重調整case7.Background = new SolidColorBrush(Colors.White);
            label_比重調整case8.Background = new SolidColorBrush(Colors.White);
            label_比重調整case9.Background = new SolidColorBrush(Colors.White);
            label_caseρ1.Content = "ρ1＝【未計算】";
            label_caseρc.Content = "ρc＝【未計算】";
            label_caseＶ1.Content = "Ｖ1＝【未計算】";
            label_caseＶ5.Content = "Ｖ5＝【未計算】";

            label_soudei_q_数値.Content = "【未計算】";
            label_soudei_v_数値.Content = "【未計算】";
            label_soudei_h_数値.Content = "【未計算】";
            label_haidei_q_数値.Content = "【未計算】";
            label_haidei_v_数値.Content = "【未計算】";
            label_haidei_h_数値.Content = "【未計算】";
            label_hasseido_数値.Content = "【未計算】";
            label_clay_数値.Content = "【未計算】";
            label_bentonite_数値.Content = "【未計算】";
            label_cmc_数値.Content = "【未計算】";
            label_water_数値.Content = "【未計算】";
            label_deisui_数値.Content = "【未計算】";
            label_syorisuiryou_数値.Content = "【未計算】";
            label_syorikansaryou_数値.Content = "【未計算】";
            label_chouseisou_数値.Content = "【未計算】";
            label_tindensou_数値.Content = "【未計算】";
            label_seisuisou_数値.Content = "【未計算】";

            //当初ファイル名の表示更新
            this.Title = ApplicationTitle;

            //初期化
            ChangeFlag = false;

            //初期化成功
            return true;
        }

        /// <summary>
        /// 初期化押下
        /// </summary>
        private void Button_Datainitialize_Click(object sender, RoutedEventArgs e)
        {
            // The result is not needed here. A cancelled prompt simply leaves the input as it was.
            Datainitialize();
        }

        /// <summary>
        /// テキストボックスへフォーカスが当たった時の文字列選択
        /// </summary>
        private void TextSelectAll(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus lets new typing replace the old value. Empty boxes are
            // skipped.
            TextBox txtbox = (TextBox)sender;
            if (txtbox.Text.Length > 0)
            {
                // With the whole text selected, typing replaces it. The preview filter still tests
                // the old text with the new characters appended.
                txtbox.SelectAll();
            }
        }

        /// <summary>
        /// 入力を検知した際のデータ内容変更フラグ一斉操作（テキストボックス用）
        /// </summary>
        private void InputDataCangedMark(object sender, TextChangedEventArgs e)
        {
            // Any text change counts, including ones made by loading and resetting. This is why
            // those routines clear the flag afterwards.
            ChangeFlag = true;
        }

        /// <summary>
        /// 入力を検知した際のデータ内容変更フラグ一斉操作（チェックボックス用）
        /// </summary>
        private void CheckboxCangedMark(object sender, RoutedEventArgs e)
        {
            // Shared by both checkboxes, so either one marks the input as changed.
            ChangeFlag = true;
        }

        /// <summary>
        /// 閉じる時のイベント処理
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without unsaved changes the window closes without asking.
            if (ChangeFlag)
            {
                if (MessageBox.Show("入力中データを破棄して終了しますか？\n 破棄して終了する場合はＯＫを押して終了できます。\n 入力中データを保存する場合はキャンセルを押してデータを保存してください。", "終了確認", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    // Cancel keeps the window open so the user can still save.
                    e.Cancel = true;
                }
            }
        }
    }
}
