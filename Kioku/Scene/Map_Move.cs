using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;

using Microsoft.Win32;

namespace Kioku
{
    partial class Program
    {
        /// <summary>
        /// Builds one location from a "Move,NN" or "Move,Reset" tag and returns the tag Map runs
        /// next: "Idle", or an event that is due.
        /// </summary>
        static string Move(string tag, Picture background)
        {
            // Drops the previous location's click areas before this location adds its own.
            ClickPoint.Clear();
            // "Reset" rebuilds the current location, and the events use it to refresh the click
            // areas after changing a flag. It also stops some one-time triggers below from firing
            // again.
            bool reset = GetParam(tag) == "Reset";
            // A numeric parameter is parsed, so "Move,09" gives 9. Any other text makes int.Parse
            // throw.
            int scene = reset ? GameData.Scene : int.Parse(GetParam(tag));
            // The {0:00} format pads to two digits, so 9 gives "09.jpg" and 43 gives "43.jpg".
            // Some cases below swap the image afterwards.
            background.Reset(string.Format("{0:00}", scene) + ".jpg");
            // Default outcome is to wait for clicks; cases override it when an event is due.
            tag = "Idle";

            switch (scene)//フラグ立ったらどうなるかを先に予約するデザイン方式
            {
                case 1:
                    // Phase 12 is set in scene 21. Entering any of scenes 1 to 3 after that starts
                    // the first fight with the grandfather's ghost, even on a reset.
                    if (GameData.Phase == 12) { tag = "Masaki_Battle_1"; }
                    // Before the katana is taken (Phase 0), several exits only show a message,
                    // which keeps the first stretch of play to a few rooms.
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, GameData.Phase != 0 ? "Move,09" : "Message,何となくこっちには行きたくない…。");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, GameData.Phase != 0 ? "Move,03" : "Message,何となくこっちには行きたくない…。");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,02");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, "Move,31");
                    break;
                case 2:
                    if (GameData.Phase == 12) { tag = "Masaki_Battle_1"; }
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,19");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, GameData.Phase != 0 ? "Move,03" : "Message,何となくこっちには行きたくない…。");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,01");
                    ClickPoint.Add("玄関へ", 0.57f, 0.4f, 0.065f, 0.3f, "Move,35");
                    // Label and target depend on three values. At Phase 0 the click area shows a
                    // message. From Phase 3 it enters scene 39. In between it calls Hole while
                    // Hole is 0 or 1 and shows a message once Hole is 2. For example, Phase 2 with
                    // Hole 1 shows the peeking label and returns "Hole".
                    ClickPoint.Add(GameData.Hole != 0 && GameData.Phase < 3 ? "覗く" : "入る", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase != 0 ? (GameData.Phase >= 3 ? "Move,39" : (GameData.Hole == 2 ? "Message,もう覗きたくない。" : "Hole")) : "Message,何となくこっちには行きたくない…。");
                    break;
                case 3:
                    if (GameData.Phase == 12) { tag = "Masaki_Battle_1"; }
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,11");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,02");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,01");
                    ClickPoint.Add("入る", 0.25f, 0.55f, 0.25f, 0.55f, "Move,29");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 3 ? "Move,36" : "Message,開かない。");
                    break;
                case 4:
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,08");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,05");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,06");
                    // Scenes 25 and 26 open only at Phase 20, after the Numeron puzzle is solved.
                    ClickPoint.Add("入る", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move,26" : "Message,開かない。");
                    break;
                case 5:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,12");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,04");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,06");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move,25" : "Message,開かない。");
                    break;
                case 6:
                    // At Phase 9 the wall-writing image replaces the normal one. Every exit shows
                    // the same message, so the only way on is the writing, which returns
                    // SouMessage and moves Phase to 10.
                    if (GameData.Phase != 9)
                    {
                        ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,43");
                        ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,16");
                        ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,05");
                        ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,04");

                    }
                    else
                    {
                        background.Reset("06_message.jpg");
                        ClickPoint.Add("落書き", 0.05f, 0.7f, 0.1f, 0.2f, "SouMessage");
                        ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Message,左に何か書いてある…。");
                        ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Message,左に何か書いてある…。");
                        ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Message,左に何か書いてある…。");
                        ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Message,左に何か書いてある…。");
                    }
                    break;
                case 7:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,06");
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,05");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,08");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move,26" : "Message,開かない。");
                    break;
                case 8:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,14");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,07");
                    break;
                case 9:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,13");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,10");
                    break;
                case 10:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,02");
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,03");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,09");
                    ClickPoint.Add("入る", 0.25f, 0.55f, 0.25f, 0.55f, "Move,31");
                    break;
                case 11:
                    // Phase 8 from the third battle. Meet_Sou returns "Idle", so the click areas
                    // added here stay in use afterwards.
                    if (GameData.Phase == 8) { tag = "Meet_Sou"; }
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,06");
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,04");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,12");
                    ClickPoint.Add("入る", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move,25" : "Message,開かない。");
                    break;
                case 12:
                    // The laugh plays while the scene is built, before its click areas exist.
                    // Phase is unchanged, so it repeats on every entry while Phase is 8.
                    if (GameData.Phase == 8)
                    {
                        using (MP3 laugh = new MP3("warai_itazura.mp3", false))
                        {
                            laugh.PlaySync();
                        }
                        MessageWindow.Show("！？");
                        MessageWindow.Show("後ろから、声がした…。");
                    }
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,01");
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,02");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,11");
                    ClickPoint.Add("入る", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 3 ? "Move,36" : "Message,開かない。");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, "Move,29");
                    break;
                case 13:
                    // Only an entry from another scene starts the first battle. A reset, such as
                    // resuming a saved game, does not.
                    if ((GameData.Phase == 2) && (!reset)) { tag = "FirstBattle"; }
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,07");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,14");
                    break;
                case 14:
                    if ((GameData.Phase == 2) && (!reset)) { tag = "FirstBattle"; }
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,10");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,13");
                    break;
                case 15:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,04");
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,05");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,16");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,43");
                    break;
                case 16:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,18");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,15");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,43");
                    break;
                case 17:
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,43");
                    ClickPoint.Add("左折", 0.43f, 0.4f, 0.065f, 0.3f, "Move,15");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,18");
                    break;
                case 18:
                    // Only the first entry from another scene shows the figure; WindowGhost sets
                    // the flag so it never repeats.
                    if ((GameData.Windowghost == 0)&&(!reset)) { tag = "WindowGhost"; }
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, "Move,20");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,17");
                    ClickPoint.Add("玄関へ", 0.5f, 0.45f, 0.065f, 0.2f, "Move,35");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 3 ? "Move,37" : "Message,開かない。");
                    ClickPoint.Add("外を見る", 0.48f, 0.24f, 0.06f, 0.13f, "Message,ここだけ雨戸がない。窓からはなぜか夜空が見える…。");
                    break;
                case 19:
                    // Phase 22 is set after the battle in the blood-stained room, and entering the
                    // hall then starts the second fight with the grandfather's ghost.
                    if (GameData.Phase == 22) { tag = "Masaki_Battle_2"; }
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, GameData.Phase != 0 ? "Move,17" : "Message,何となくこっちには行きたくない…。");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,20");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,35");
                    ClickPoint.Add("二階へ", 0.6f, 0.3f, 0.065f, 0.3f, GameData.Phase != 0 ? "Move,42" : "Message,何となくこっちには行きたくない…。");
                    // Scene 37 opens at Phase 3, and the door to the kitchen (scene 22) at Phase
                    // 4.
                    ClickPoint.Add("入る", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase != 0 ? (GameData.Phase >= 3 ? "Move,37" : "Message,開かない。") : "Message,何となくこっちには行きたくない…。");
                    ClickPoint.Add("入る", 0.82f, 0.55f, 0.15f, 0.55f, GameData.Phase != 0 ? (GameData.Phase >= 4 ? "Move,22" : "Message,開かない。") : "Message,何となくこっちには行きたくない…。");
                    break;
                case 20:
                    ClickPoint.Add("奥へ", 0.5f, 0.4f, 0.065f, 0.3f, "Move,01");
                    ClickPoint.Add("右折", 0.57f, 0.4f, 0.065f, 0.3f, GameData.Phase != 0 ? "Move,03" : "Message,何となくこっちには行きたくない…。");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,19");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,35");
                    ClickPoint.Add("入る", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase != 0 ? (GameData.Phase >= 3 ? "Move,39" : "Message,開かない。") : "Message,何となくこっちには行きたくない…。");
                    break;
                case 21:
                    // Phase 11 comes with the key from Sou_Battle.
                    if (GameData.Phase == 11) { tag = "Enter_Masaki"; }
                    ClickPoint.Add("箪笥", 0.25f, 0.65f, 0.3f, 0.5f, GameData.Tansu_Masaki == 0 ? "Tansu_Masaki" : "Message,他に気になるものはない。");
                    ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Move,42");
                    break;
                case 22:
                    if (GameData.Phase == 7) { tag = "ThirdBattle"; }
                    ClickPoint.Add("玄関へ", 0.03f, 0.5f, 0.065f, 1f, "Move,19");
                    ClickPoint.Add("入る", 0.45f, 0.42f, 0.06f, 0.16f, "Move,32");
                    // While Phase is 5 or 6 the cupboard is the padlock. Otherwise it gives the
                    // salt once, and after that only a message.
                    ClickPoint.Add("戸棚", 0.62f, 0.4f, 0.2f, 0.25f, GameData.Phase == 5 || GameData.Phase == 6 ? "Nankinjou" : (GameData.Salt == 0 ? "Salt" : "Message,他に気になるものはない。"));
                    ClickPoint.Add("シンク", 0.65f, 0.63f, 0.2f, 0.15f, "Message,シンクがある。飲み水には困らなそうだ。");
                    // The stove reveals the paper only while Tansu_Masaki is 1 or 2. Before the
                    // paper is found, or after the cup is turned, it shows a message.
                    ClickPoint.Add("コンロ", 0.8f, 0.85f, 0.3f, 0.25f, GameData.Tansu_Masaki == 0 ? "Message,コンロがある。使えるようだ。" : (GameData.Tansu_Masaki == 3 ? "Message,もうコンロに用はない。" : "Aburidashi"));
                    break;
                case 23:
                    // The three checks test distinct Phase values, so at most one sets the tag.
                    // Phase 24 is also what a saved game from the ending holds, since the saved
                    // Scene is 23, so loading it replays Ending.
                    if (GameData.Phase == 15) { tag = "Enter_Kodomo"; }
                    if (GameData.Phase == 23) { tag = "Maki_Battle"; }
                    if (GameData.Phase == 24)
                    {
                        tag = "Ending";
                    }
                    // The cup is usable until Phase 17, after which the chest only shows a
                    // message.
                    ClickPoint.Add("箪笥", 0.75f, 0.65f, 0.3f, 0.5f, GameData.Phase >= 17 ? "Message,もう用はない。" : "Tansu_Kodomo");
                    ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Move,42");
                    break;
                case 24:
                    // Phase 20 on entering any of scenes 24 to 27 starts Enter_Yasu, and its Phase
                    // 21 locks the exits checked below.
                    if (GameData.Phase == 20) { tag = "Enter_Yasu"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,26");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,27");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,25");
                    ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase == 21 ? "Message,開かない。" : "Move,11");
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase == 21 ? "Message,開かない。" : "Move,05");
                    break;
                case 25:
                    if (GameData.Phase == 20) { tag = "Enter_Yasu"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,27");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,26");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,24");
                    ClickPoint.Add("開ける", 0.5f, 0.65f, 0.8f, 0.5f, "Message,布団などが押し込まれている。");
                    break;
                case 26:
                    if (GameData.Phase == 20) { tag = "Enter_Yasu"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,25");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,24");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,27");
                    ClickPoint.Add("開ける", 0.5f, 0.65f, 0.8f, 0.5f, GameData.Phase == 21 ? "Message,開かない。" : "Move,30");
                    break;
                case 27:
                    if (GameData.Phase == 20) { tag = "Enter_Yasu"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,24");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,25");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,26");
                    // While Phase is 21, the bloodstain that starts the battle takes this click
                    // area's place.
                    if (GameData.Phase != 21) { ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, "Move,04"); }
                    else { ClickPoint.Add("血痕", 0.2f, 0.8f, 0.2f, 0.2f, "Yasu_Battle"); }
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase == 21 ? "Message,開かない。" : "Move,07");
                    break;
                case 28:
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,30");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,31");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,29");
                    ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move,03" : "Message,この部屋に何か無いだろうか。");
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move,12" : "Message,この部屋に何か無いだろうか。");
                    break;
                case 29:
                    ClickPoint.Add("掛け軸", 0.73f, 0.62f, 0.1f, 0.35f, "Message,掛け軸が掛かっている。");
                    if (GameData.Phase == 0)
                    {
                        background.Reset("29_katana.jpg");
                        ClickPoint.Add("刀", 0.72f, 0.88f, 0.27f, 0.1f, "Katana");
                    }
                    ClickPoint.Add("開ける", 0.27f, 0.55f, 0.4f, 0.15f, "Message,硯や筆、半紙などが入っている。");
                    ClickPoint.Add("開ける", 0.27f, 0.88f, 0.4f, 0.1f, "Message,ラジオやカメラなどが入っている。");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,31");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,30");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,28");
                    break;
                case 30:
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,29");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,28");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,31");
                    ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move,10" : "Message,この部屋に何か無いだろうか。");
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move,01" : "Message,この部屋に何か無いだろうか。");
                    break;
                case 31:
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,28");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,29");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,30");
                    ClickPoint.Add("開ける", 0.5f, 0.65f, 0.8f, 0.5f, GameData.Phase != 0 ? (GameData.Phase >= 20 ? "Move,27" : "Message,開かない。") : "Message,この部屋に何か無いだろうか。");
                    break;
                case 32:
                    // The sound plays only on the first visit; the flag is saved with the game.
                    if (GameData.Uwaan == 0)
                    {
                        using (MP3 mp3 = new MP3("uwaan.mp3", false)) { mp3.PlaySync(); }
                        GameData.Uwaan = 1;
                    }
                    ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Move,22");
                    ClickPoint.Add("便器", 0.5f, 0.65f, 0.2f, 0.3f, "Message,便器がある。水は流れるようだ。");
                    break;
                case 33:
                    // The laugh repeats on each entry while Phase is 10, and Phase 14 starts the
                    // hand scare instead.
                    if (GameData.Phase == 10)
                    {
                        using (MP3 laugh = new MP3("warai_itazura_right.mp3", false))
                        {
                            laugh.PlaySync();
                        }
                        MessageWindow.Show("今度は右から…。");
                    }
                    if (GameData.Phase == 14) { tag = "Hand"; }
                    ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Move,43");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,34");
                    ClickPoint.Add("鏡", 0.5f, 0.45f, 0.6f, 0.6f, "Message,鏡に自分が映っている。蒔は映らないようだ。");
                    break;
                case 34:
                    // Entering at Phase 10 starts the fight that hands over the key.
                    if (GameData.Phase == 10) { tag = "Sou_Battle"; }
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,33");
                    // The door to scene 41 opens at Phase 13, after the first fight with the
                    // grandfather's ghost.
                    ClickPoint.Add("奥へ", 0.56f, 0.52f, 0.2f, 0.3f, GameData.Phase >= 13 ? "Move,41" : "Message,開かない。");
                    break;
                case 35:
                    ClickPoint.Add("外へ", 0.5f, 0.5f, 0.8f, 0.8f, "Message,開かない。何かに押さえつけられているような感じがする…。");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,20");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,19");
                    break;
                case 36:
                    // Phase 3 starts Enter on entering any of scenes 36 to 39, and while Phase is
                    // 4 both turns lead to SecondBattle.
                    if (GameData.Phase == 3) { tag = "Enter"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,38");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,39");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,37");
                    ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move,19" : "SecondBattle");
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move,18" : "SecondBattle");
                    break;
                case 37:
                    if (GameData.Phase == 3) { tag = "Enter"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,39");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,38");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,36");
                    ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move,12" : "SecondBattle");
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move,03" : "SecondBattle");
                    break;
                case 38:
                    if (GameData.Phase == 3) { tag = "Enter"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,37");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,36");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,39");
                    ClickPoint.Add("左折", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move,02" : "SecondBattle");
                    ClickPoint.Add("右折", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move,20" : "SecondBattle");
                    break;
                case 39:
                    if (GameData.Phase == 3) { tag = "Enter"; }
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,36");
                    ClickPoint.Add("左へ", 0.03f, 0.5f, 0.065f, 1f, "Move,37");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,38");
                    ClickPoint.Add("調べる", 0.2f, 0.65f, 0.25f, 0.5f, "Message,ここだけ色が違う。かつては扉があったようだが…塗り固められて開きそうにない。");
                    // The locked room opens at Phase 17, once the cup has been turned.
                    ClickPoint.Add("開ける", 0.8f, 0.65f, 0.25f, 0.5f, GameData.Phase >= 17 ? "Move,40" : "Message,何かが引っかかって開かない。");
                    break;
                case 40:
                    // The first entry at Phase 17 starts the fight in the locked room.
                    if (GameData.Phase == 17) { tag = "Shigeru_Battle"; }
                    ClickPoint.Add("引き出し", 0.38f, 0.62f, 0.2f, 0.15f, "Message,着物が入っている。高級そうだ。");
                    // Between Phase 18 and 19 the device opens Numeron, and leaving the room stays
                    // blocked until the puzzle sets Phase 20.
                    ClickPoint.Add("装置", 0.62f, 0.62f, 0.2f, 0.15f, GameData.Phase >= 20 ? "Message,もう用はない。" : "Numeron");
                    ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, GameData.Phase >= 20 ? "Move,39" : "Message,あの箪笥が気になる…。");
                    break;
                case 41:
                    // At Phase 13 the door knob is shown and can be picked up; Nob then moves
                    // Phase to 14.
                    if (GameData.Phase == 13)
                    {
                        background.Reset("41_nob.jpg");
                        ClickPoint.Add("拾う", 0.3f, 0.8f, 0.1f, 0.1f, "Nob");
                    }
                    ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Move,34");
                    break;
                case 42:
                    // Before Phase 16 an alternate background replaces "42.jpg".
                    if (GameData.Phase < 16) { background.Reset("42_!nob.jpg"); }
                    ClickPoint.Add("一階へ", 0.03f, 0.5f, 0.065f, 1f, "Move,19");
                    // The child's room opens at Phase 15, and the room with the chest at Phase 11.
                    ClickPoint.Add("入る", 0.27f, 0.5f, 0.1f, 0.45f, GameData.Phase >= 15 ? "Move,23" : "Message,ドアノブがない。");
                    ClickPoint.Add("入る", 0.4f, 0.4f, 0.02f, 0.15f, GameData.Phase >= 11 ? "Move,21" : "Message,鍵がかかっているようだ。");
                    break;
                case 43:
                    ClickPoint.Add("入る", 0.5f, 0.5f, 0.8f, 0.8f, GameData.Phase >= 10 ? "Move,33" : "Message,開かない。");
                    ClickPoint.Add("右へ", 0.97f, 0.5f, 0.065f, 1f, "Move,16");
                    ClickPoint.Add("振り向く", 0.5f, 0.97f, 0.85f, 0.065f, "Move,15");
                    break;
            }

            // Shutters appear on the left in scenes 1 and 20 and on the right in scenes 2 and 10,
            // after the scene's own click areas. The label turns to the breaking one while Amado
            // is 1.
            if (scene == 1 || scene == 20)
            {
                ClickPoint.Add(GameData.Amado == 1 ? "破壊する" : "開ける", 0.22f, 0.55f, 0.3f, 0.55f, "Amado,Right");
            }
            if (scene == 2 || scene == 10)
            {
                ClickPoint.Add(GameData.Amado == 1 ? "破壊する" : "開ける", 0.78f, 0.55f, 0.3f, 0.55f, "Amado,Right");
            }

            // A reset or a move to the same scene returns here: no step is counted and Scene is
            // left unchanged.
            if (scene == GameData.Scene) { return tag; }
            
            // Between taking the katana and meeting the ghost girl, each scene change adds one
            // step, and the tenth starts Meet_Maki. Its Phase 2 then stops the count.
            if (GameData.Phase == 1)
            {
                GameData.Step++;
                if (GameData.Step == 10) { tag = "Meet_Maki"; }
            }

            // Recorded so a reset, the pause map and a saved game all know the current location.
            GameData.Scene = scene;

            return tag;
        }
    }
}
