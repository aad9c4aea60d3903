/*
 * Plain data classes for elements read from elsewhere. LiangBase keeps one underscore-separated
 * GUID_ID string and splits it into GUID and ID on every read. GanjianBase adds start and end node
 * ids, rotation, material and two ConType records of six integers. Ganjian and GXGanjian differ
 * only in whether JiemianProperty is a string or a JiemianProperty object.
 */
using System;

namespace RevitLiang.Base
{
    public class LiangBase
    {
        public string GUID
        {
            // Text before the first underscore, so "a_b_c" gives "a", and a string with no
            // underscore is returned whole; a null GUID_ID throws.
            get { return GUID_ID.Split('_')[0]; }
        }
        public string ID
        {
            get 
            {
                // "g_b" gives "b" and "g_b_c_d" gives "b_c", so parts after the third are dropped;
                // with no underscore ID is empty.
                string[] items = GUID_ID.Split('_');
                string id = "";
                if (items.Length > 2)
                {
                    id = items[1] + "_" + items[2];
                }
                if (items.Length == 2)
                {
                    id = items[1];
                }
                return id; 
            }
        }
        public string GUID_ID { get; set; }
    }
    public class GanjianBase : LiangBase
    {
        public string StartNodeId { get; set; }
        public string EndNodeId { get; set; }
        public double Rotation { get; set; }
        public string ThirdFixNodeId { get; set; }
        public string TongcaiID { get; set; }
        public string Material { get; set; }
        public ConType StartConType { get; set; }
        public ConType EndConType { get; set; }
    }
    public class ConType
    {
        public int Fx { get; set; }
        public int Fy { get; set; }
        public int Fz { get; set; }
        public int mx { get; set; }
        public int my { get; set; }
        public int mz { get; set; }
    }
    public class Ganjian : GanjianBase
    {
        public string FWTongcaiID { get; set; }
        public string JiemianProperty { get; set; }
    }
    public class GXGanjian : GanjianBase
    {
        public string FWTongcaiID { get; set; }
        public JiemianProperty JiemianProperty { get; set; }
    }
}
