using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUANORO
{
    /// <summary>
    /// 参数对话框(塔型轮廓、耐张串)的公共部分：每个参数一行文本框(名为 "txt"+键)，数值记在 xlx.ini 的
    /// section 节中，打开时读出，关闭时写回。
    /// </summary>
    public class IniForm : Form
    {
        private readonly string section;
        protected readonly List<TextBox> Boxes = new List<TextBox>();

        protected IniForm(string section)
        {
            this.section = section;
            Load += IniForm_Load;
            FormClosed += IniForm_FormClosed;
        }

        /// <summary>加一行：说明、文本框(键记在 Tag 中)，unit 不为空时其后加单位。</summary>
        protected TextBox AddBox(string key, string label, string unit)
        {
            int y = 12 + 27 * Boxes.Count;
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, y + 3) });
            TextBox box = new TextBox { Name = "txt" + key, Tag = key, Location = new Point(130, y), Size = new Size(60, 21) };
            Controls.Add(box);
            if (unit != null) Controls.Add(new Label { Text = unit, AutoSize = true, Location = new Point(195, y + 3) });
            Boxes.Add(box);
            return box;
        }

        private void IniForm_Load(object sender, System.EventArgs e)
        {
            // 文件或键不存在时文本框留空
            try
            {
                foreach (TextBox box in Boxes) box.Text = INI.Read(section, (string)box.Tag, "", Common.Base.IniPath);
            }
            catch
            {
            }
        }

        private void IniForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                foreach (TextBox box in Boxes) INI.Write(section, (string)box.Tag, box.Text, Common.Base.IniPath);
            }
            catch
            {
            }
        }
    }
}
