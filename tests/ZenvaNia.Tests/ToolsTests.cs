/*
 * Tests open the tool windows in the Pages collection after setting up the shared test user, find
 * controls by name, and call private handlers through reflection. Results are checked against
 * independent values: MD5 hashes from System.Security.Cryptography, the captured region's size and
 * name, the camera shot passed to its callback, and the recorded WAV file. The first test checks
 * that TimeoutTransform drops a late result and that TNIconList disposes tiles replaced by a new
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenvaNia.Client;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Tests
{
    /// <summary>
    /// The tool windows (MD5, screen capture, camera, recorder) run their own code under Xvfb, on the
    /// stand-in camera and recorder.
    /// </summary>
    [Collection("Pages")]
    public class ToolsTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so the user is set up before every test.
        /// </summary>
        public ToolsTests()
        {
            PageTestEnv.InitUser();
        }

        private static T Get<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        private static void Call(object target, string method, params object[] args)
        {
            // Only non-public instance methods are found; a public or misspelled name yields null
            // and Invoke throws, and exceptions from the handler arrive wrapped in
            // TargetInvocationException.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter gives uppercase pairs joined by dashes; removing them leaves 32 hex
                // digits, and the assertions compare ignoring case.
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "");
            }
        }

        /// <summary>
        /// A transform that timed out and finishes late does not answer the next call; tiles cleared by a
        /// new batch are disposed.
        /// </summary>
        [Fact]
        public void LateTransformIsDropped_ClearedTilesAreDisposed()
        {
            TimeoutTransform transform = new TimeoutTransform();
            transform.TransformHandler = delegate (ref string html) { Thread.Sleep(html == "slow" ? 300 : 1000); html += " done"; };
            string slow = "slow", fast = "fast";
            // The slow call waits only 100 ms for a 300 ms handler, so it times out and slow
            // becomes null; its late finish must not become the result of the next call.
            transform.Transform(ref slow, 100);
            // The fast call's 1000 ms handler fits in 5000 ms, so it returns "fast done".
            transform.Transform(ref fast, 5000);
            Assert.Null(slow);
            Assert.Equal("fast done", fast);

            using (TNIconList list = new TNIconList())
            {
                TNIconItem tile = new TNIconItem(new TNDataCategory { CatName = "a" }, EIconType.Category);
                list.AddRange(new List<TNIconItem> { tile });
                // A second AddRange clears the first batch, which disposes the first tile.
                list.AddRange(new List<TNIconItem> { new TNIconItem(new TNDataCategory { CatName = "b" }, EIconType.Category) });
                Assert.True(tile.IsDisposed);
            }
        }

        [Fact]
        public void Md5OfTextAndFileEqualComputedMd5()
        {
            using (FrmCalculateMD5 frm = new FrmCalculateMD5())
            {
                frm.Show();
                // The text is padded with spaces and the expected hash is of the trimmed UTF-8
                // text, so the handler hashes without the padding.
                Get<TextBox>(frm, "txt").Text = "  轻笔记 md5 ";
                Call(frm, "btnCalculateTxt_Click", null, EventArgs.Empty);
                Assert.Equal(Md5(Encoding.UTF8.GetBytes("轻笔记 md5")), Get<TextBox>(frm, "txtResult").Text, true);
                Assert.True(Get<Button>(frm, "btnCopy").Enabled);
            }
            string file = Path.GetTempFileName();
            byte[] data = new byte[300000];
            // A fixed seed keeps the 300000 bytes the same on every run.
            new Random(7).NextBytes(data);
            File.WriteAllBytes(file, data);
            Assert.Equal(Md5(data), TNDataConverter.GetFileMD5String(file), true);
        }

        private class CutScreen : FrmCutScreen
        {
            public void Select(Point from, Point to)
            {
                // Presses, drags and releases, then double-clicks at the end point, which
                // completes the capture.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
                OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, to.X, to.Y, 0));
            }
        }

        [Fact]
        public void CutScreenRaisesFinishEventWithSelectedRegion()
        {
            using (CutScreen frm = new CutScreen())
            {
                Image image = null;
                string name = null;
                frm.FinishCutScreenEvent += (img, fileName) => { image = img; name = fileName; };
                // Dragging backwards from (40,30) to (10,10) must still give a 30 by 20 region,
                // the absolute differences of the coordinates.
                frm.Select(new Point(40, 30), new Point(10, 10));
                Assert.NotNull(image);
                Assert.Equal(new Size(30, 20), image.Size);
                Assert.StartsWith("截图", name);
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
        }

        [Fact]
        public void CameraHandsShotToAttachmentHandler()
        {
            using (FrmCamera frm = new FrmCamera())
            {
                Image image = null;
                string name = null;
                frm.SaveImageToAttachment = (img, fileName) => { image = img; name = fileName; };
                frm.Show();
                // One click takes the shot, and the image matches the picture box's size.
                Get<Button>(frm, "btnPlay").PerformClick();
                Assert.NotNull(image);
                Assert.Equal(Get<PictureBox>(frm, "pic").Size, image.Size);
                Assert.StartsWith("拍照", name);
                frm.Close();
            }
        }

        [Fact]
        public void RecorderWritesWavAndHandsItToAttachmentHandler()
        {
            using (FrmSound frm = new FrmSound())
            {
                string attached = null;
                frm.AddAttachment = f => attached = f;
                frm.Show();
                Button start = Get<Button>(frm, "btnWaveStart");
                string name = Get<TextBox>(frm, "txtName").Text;
                // The first click starts recording, about 1.1 s passes, and the second click stops
                // it.
                start.PerformClick();
                Thread.Sleep(1100);
                start.PerformClick();
                Call(frm, "tsmAddAtt_Click", null, EventArgs.Empty);

                // The file passed on is the name shown in the text box under the sound folder.
                Assert.Equal(TNAppParam.SoundPath + name, attached);
                Assert.True(File.Exists(attached));
                ListView list = Get<ListView>(frm, "lvWav");
                Assert.Single(list.Items);
                // The single list entry begins with that name followed by an opening parenthesis.
                Assert.StartsWith(name + "(", list.Items[0].Text);
                frm.Close();
            }
        }
    }
}
