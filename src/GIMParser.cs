/*
 * Walks a project folder that holds CBM, DEV, PHM and MOD subfolders, and inserts drawing content
 * for what it finds. The walk starts at project.cbm and descends through system, sections and
 * strain sections down to groups, each read from a key=value text file. SubGroup reads a group's
 * type from the second line of its file. TOWER groups insert tower models, string models with
 * their matrix chains, and bored-pile bases. WIRE groups insert wires, and CROSS groups are only
 * read. GetH, SubSystem and SubGroup are the small line readers the walk relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using GIM;
using GIM.Project;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using GIM.Models.Base;

namespace QUANORO
{
    public class GIMParser
    {
        public  GIMParser(string path)
        {
            // Folder paths are built by plain concatenation, so a path of proj gives proj\CBM\ and
            // the root file proj\CBM\project.cbm.
            string actPath = path + "\\CBM\\";
            string devPath = path + "\\DEV\\";
            string phmPath = path + "\\PHM\\";
            string modpath = path + "\\MOD\\";
            string filePath = actPath + "project.cbm";
            CBM cbm = new CBM(filePath);
            // The parameterless instance is used as is unless the subsystem file's first-line
            // value is exactly F1System.
            F1System system = new F1System();
            if (SubSystem(actPath + cbm.SubSystem) == "F1System")
                system = new F1System(actPath + cbm.SubSystem);
            int sectionCount = 0;
            int groupCount = 0;
            int groupCount1 = 0;
            foreach (string secidx in system.Sections)
            {
                F2System section = new F2System(actPath + secidx);
                foreach (string secDescriptor in section.StrainSections)
                {
                    sectionCount++;
                    F3System sec = new F3System(actPath + secDescriptor);
                    foreach (var groupIdx in sec.Groups)
                    {
                        groupCount1++;
                        // The group type is the value on the second line of the group file, or an
                        // empty string when that line cannot be read, which then matches no branch
                        // below.
                        string groupType = SubGroup(actPath + groupIdx);
                        // Any exception inside a group abandons the rest of that group only; the
                        // loop goes on with the next group.
                        try
                        {
                            if (groupType == "TOWER")
                            {

                                F4SystemTower group = new F4SystemTower(actPath + groupIdx);
                                TowerDevice tower = new TowerDevice(actPath + group.Tower);
                                Dev tower1 = new Dev(devPath + tower.Pointer);
                                // Nominal height in millimetres, or 0 when the base family file is
                                // missing; the sub-leg height is always passed as 0.
                                double height = GetH(tower.BaseFamily.Path);
                                double subLegH = 0;
                                
                                
                                foreach (var modidx in tower1.SolidModels)
                                {
                                    Phm modphm = new Phm(phmPath + modidx.Model);
                                      // Only the first solid model of each PHM file is used; an
                                      // empty list throws past the catch below to the group's catch,
                                      // and the rest of that group is skipped.
                                      string modabs = modpath + modphm.SolidModels[0].Model;
                              
                                    try
                                    {
                                        // A failed tower insert is swallowed, so the remaining
                                        // solid models of the same tower are still tried.
                                        GIMModel.InsertTower(modabs, modphm.SolidModels[0].Model, height, subLegH, group.BLHA);
                                    }
                                    catch
                                    {
                                    }
                                }
                                if (group.StringNum > 0)
                                {
                                    foreach (string stringIdx in group.Strings)
                                    {
                                        // The matrix list is rebuilt for every solid model, so
                                        // each STL gets only its own chain. The chain holds the
                                        // string device matrix, then the model's matrix in the
                                        // device, then the PHM model matrix, and any identity
                                        // entry is left out. For example, with an identity string
                                        // matrix and two non-identity others, the list has two
                                        // entries.
                                        List<Matrix3d> matrix = new List<Matrix3d>();
                                        TowerDevice stringDevice = new TowerDevice(actPath + stringIdx);
                                        Matrix3d matrix1 = stringDevice.Matrix;
                                        Dev stringDev = new Dev(devPath + stringDevice.Pointer);
                                        if (stringDev.ModelNum > 0)
                                        {
                                            foreach (var modidx in stringDev.SolidModels)
                                            {
                                                matrix = new List<Matrix3d>();
                                                if (!matrix1.Equals(Matrix3d.Identity))
                                                {
                                                    matrix.Add(matrix1);
                                                }
                                                // Here a device's solid model entry names another
                                                // DEV file, which is then read for its own first
                                                // solid model. The tower loop above instead reads it
                                                // straight as a PHM file.
                                                Dev d1 = new Dev(devPath + modidx.Model);
                                                if (!modidx.Matrix.Equals(Matrix3d.Identity))
                                                {
                                                    matrix.Add(modidx.Matrix);
                                                }

                                                Phm phm1 = new Phm(phmPath + d1.SolidModels[0].Model);
                                                if (!phm1.SolidModels[0].Matrix.Equals(Matrix3d.Identity))
                                                {
                                                    matrix.Add(phm1.SolidModels[0].Matrix);
                                                }
                                                GIMModel.InsertSTL(modpath + phm1.SolidModels[0].Model, phm1.SolidModels[0].Model, matrix, group.BLHA);
                                            }

                                        }
                                    }
                                    groupCount++;
                                }

                                if (group.BaseNum > 0)
                                {
                                    foreach (string baseIdx in group.Bases)
                                    {
                                        TowerDevice baseDevice = new TowerDevice(actPath + baseIdx);
                                        Matrix3d matrix1 = baseDevice.Matrix;
                                        Dev baseDev = new Dev(devPath + baseDevice.Pointer);
                                        if (baseDev.ModelNum > 0)
                                        {
                                            Matrix3d matrix0 = baseDev.SolidModels[0].Matrix;
                                            Phm phm1 = new Phm(phmPath +baseDev.SolidModels[0].Model);
                                            if (phm1.ModelNum > 0)
                                            {
                                                Matrix3d matrix2 = phm1.SolidModels[0].Matrix;
                                                // The foundation type is the first-line value of the
                                                // MOD file. Only the bored-pile type is inserted,
                                                // placed with the base device matrix; other types
                                                // are skipped.
                                                string actType = SubSystem(modpath + phm1.SolidModels[0].Model);
                                                if (actType == "灌注桩单桩基础")
                                                {
                                                    BaseGuanZhu bz = new BaseGuanZhu(modpath + phm1.SolidModels[0].Model);
                                                    GIMModel.InsertBase(bz, group.BLHA, matrix1);
                                                }

                                            }

                                         }
                                    }
                                }
                            }

                            // The type checks are independent ifs, but a type string can equal at
                            // most one of them, so each group takes one branch.
                            if (groupType == "WIRE")
                            {
                                F4SystemWire group =new  F4SystemWire(actPath + groupIdx);
                                if (group.SubDeviceNum > 0)
                                {
                                    foreach (var subIdx in group.SubDevices)
                                    {
                                        // Only sub-devices whose own file declares WIRE on its
                                        // first line are inserted.
                                        if (SubSystem(actPath + subIdx) == "WIRE")
                                        {
                                            GIM.Project.Wire wire = new GIM.Project.Wire(actPath + subIdx);
                                            WireDevice wireDevice=new WireDevice (devPath+wire.Pointer);
                                            GIMModel.InsertWire(wire);
                                        }
                                    }
                                }
                            }
                            if (groupType == "CROSS")
                            {
                                // Cross groups are parsed and nothing is inserted for them.
                                F4SystemCross group=new F4SystemCross (actPath+groupIdx);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the nominal height in millimetres from the first NOMINALHEIGHT line. The value
        /// is the third '='-separated field with commas turned into spaces, parsed and multiplied
        /// by 1000. For example, NOMINALHEIGHT=a=36.0, gives 36000. A line with fewer than three
        /// fields or an unparsable number throws out to the group's catch. A missing file or key
        /// gives 0.
        /// </summary>
        private double GetH(string path)
        {
            double height = 0;
            if (File.Exists(path))
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    string line = "";
                    while ((line = sr.ReadLine()) != null)
                    {
                        line = line.Trim();
                        string[] strLine = line.Split('=');
                        if (strLine[0].Trim() == "NOMINALHEIGHT")
                        {
                            string hei = strLine[2].Replace(',', ' ');
                            height = Double.Parse(hei.Trim())*1000;
                            break;
                        }
                    }
                }
            }
            return height;
        }
        /// <summary>
        /// Returns the trimmed text after the first '=' on the first line of the file, so A = B
        /// gives B and A=B=C also gives B. A missing file, an empty file or a line without '=' all
        /// give an empty string.
        /// </summary>
        private string SubSystem(string path)
        {
            try
            {
                StreamReader sr = new StreamReader(path);
                string curLine = sr.ReadLine();
                sr.Close();
                sr.Dispose();
                curLine = curLine.Trim();
                return curLine.Split('=')[1].Trim();
            }
            catch { return ""; }
        }
        /// <summary>
        /// Works like SubSystem but on the second line. A file with a single line yields null,
        /// which the trim turns into the empty-string result.
        /// </summary>
        private string SubGroup(string path)
        {
            try
            {
                StreamReader sr = new StreamReader(path);
                string curLine = sr.ReadLine();
                curLine = sr.ReadLine();
                sr.Close();
                sr.Dispose();
                curLine = curLine.Trim();
                return curLine.Split('=')[1].Trim();
            }
            catch { return ""; }

        }
    }
}
