/*
 * Returns true only when the Windows user domain, compared in upper case, equals one fixed name;
 * otherwise it shows a message and returns false.
 */
using System;
using System.Windows.Forms;

namespace QUANORO.Common
{
    public static class Authority
    {
        public static bool Validated()
        {
            bool va = false;

            string userdomain = Environment.UserDomainName;
            if (userdomain.ToUpper() == "QUATAVIO")
            {
                va = true;
            }
            else
            {
                MessageBox.Show("无权限！");
                return va;
            }
            return va;
        }
    }
}
