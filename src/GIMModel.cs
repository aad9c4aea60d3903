/*
 * Builds AutoCAD geometry for power-line objects read from GIM model files and places it in the
 * active drawing's model space: tower frames made of lines, STL meshes for fittings and
 * assemblies, catenary subconductors and bored-pile foundations. Tower, STL and foundation
 * insertion follow one pattern under a document lock: look up a named block definition in the
 * block table, build it in a separate transaction if it is absent, look it up again, and only then
 * add a BlockReference to model space. Survey records (BLHA) go through Coor.BLtoXY2 to get
 * drawing coordinates, and their A value becomes a rotation about Z of A degrees minus 90°.
 * InsertDevice ties the others together: it resolves an assembly file into part, .phm and STL
 * files, makes sure each STL block exists through ContainFitting, and inserts each part through
 * InsertSTL with that part's matrices.
 */
using GIM.Project;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using System.IO;
using GIM.Models.Base; 

namespace QUANORO
{
    class GIMModel
    {
        /// <summary>
        /// Builds a block of lines for the tower's arms plus the chosen leg and sub-leg, once per
        /// tower name and height, then inserts it at the surveyed point turned by the azimuth. h
        /// selects NormalHeight entries and sh selects a sub-leg, both by exact double equality, so
        /// they must match values stored in the model file. When nothing matches, the default Leg
        /// and SubLeg objects created below are passed to CreateArm instead.
        /// </summary>
        public static void InsertTower(string path, string towername, double h, double sh, GIM.Project.BLHA blha)
        {
            using (DocumentLock docloc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {

                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;            
                Database db = doc.Database;
                ObjectId btrId = new ObjectId();
                // The insertion point comes from converting the BLHA record with Coor.BLtoXY2; its
                // A field is used separately for the rotation at the end.
                Point3d insPt = Coor.BLtoXY2(blha);
                //是否包含塔腿子结构
                bool contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    // The block name is the tower name with the height's default ToString
                    // appended, e.g. "T1" and 39000 give "T139000"; this first transaction only
                    // tests whether that name exists.
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(towername+h.ToString());
                    // Committing a transaction that only read data ends it with no changes; the
                    // same short check-then-commit step repeats throughout this class.
                    myT.Commit();
                }
                // Building happens only when no block of this name exists, so later calls for the
                // same tower name and height reuse the first definition.
                if(!contain)//判断是是否存在同一杆塔的同一高度的塔腿子结构块
                {
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        //得到块表里面的图形
                        BlockTableRecord myBlockTableRecord;
                        myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                        //创建编辑器对象
                        Editor ed = doc.Editor;

                        //读取杆塔模型
                        TowerMod twmod = new TowerMod(path);
                        //将高度转换为米
                        double newh = (twmod.NormalHeights[twmod.NormalHeights.Count - 1].H - h) / 1000.0;
                        //中心点的坐标
                        Point3d center = new Point3d(0, 0, -newh);

                        // The center offset above lowers every node by the gap, in metres, between
                        // the last NormalHeight entry and the requested height, since node
                        // coordinates are in millimetres: a last H of 45000 and h of 39000 give
                        // newh 6.0 and center (0, 0, -6), so all lines drop 6 m.
                        Body body = new Body();
                        // leg and subleg keep these defaults when no matching leg ID or sub-leg
                        // height is found, and they are still passed to CreateArm after the loop.
                        Leg leg = new Leg();
                        SubLeg subleg = new SubLeg();

                        //每种塔腿子结构对应几何图形对象的集合
                        List<Entity> ent = new List<Entity>();
                        //找到不同高度的塔，塔身的结构
                        foreach (NormalHeight nh in twmod.NormalHeights)
                        {
                            // Every NormalHeight entry whose H equals h contributes its bodies and
                            // leg choice; entries with other heights are ignored.
                            if (nh.H == h)
                            {
                                // Bodies are taken in list order, and each one's arms are added
                                // until the body whose ID equals this height's Body (ignoring
                                // case) has been added. A height that uses the third body
                                // therefore also draws the first two, and when no ID matches every
                                // body is drawn.
                                foreach (Body bd in twmod.Bodys)
                                {
                                    ent.AddRange(CreateArm(twmod.Arms, bd.NodePoints, center));
                                    if (bd.ID.ToUpper() == nh.Body.ToUpper())
                                        break;
                                }
                                // Every leg is scanned; if several share the matching ID, the last
                                // one is kept in leg.
                                foreach (Leg lg in twmod.Legs)
                                {
                                    if(lg.ID.ToUpper() == nh.Leg.ToUpper())
                                    {
                                        leg = lg;
                                        if(lg.SubLegs.Count > 0)
                                        {
                                            // Within the matching leg, the sub-leg whose H equals
                                            // sh exactly is kept; with several equal heights the
                                            // last one wins, and with none the default SubLeg
                                            // stays.
                                            foreach(SubLeg sb in lg.SubLegs)
                                                if(sb.H == sh && lg.SubLegs.Count > 0)
                                                {
                                                    subleg =sb;
                                                }
                                        }
                                    }
                                }
                            }
                        }
                        // Leg and sub-leg lines are added once, after the height loop, from
                        // whatever leg and subleg ended up selected; all parts use the same center
                        // offset, so body, leg and sub-leg stay aligned.
                        ent.AddRange(CreateArm(twmod.Arms, leg.NodePoints, center));
                        ent.AddRange(CreateArm(twmod.Arms, subleg.NodePoints, center));                    
                        // The collected lines become a block definition under the same name that
                        // is looked up again below, so the two names must stay built the same way.
                        btrId = Draw.AddBlockTableRecord(db, towername + h.ToString(), ent);
                        // If anything above throws, the exception leaves through the using blocks,
                        // this transaction is disposed without commit, and no block is created, so
                        // nothing is inserted.
                        myT.Commit();
                    }
                }

                // The block table is checked again rather than reusing the earlier result, so
                // insertion runs both when the block already existed and when it was just built,
                // and is skipped when building left no block.
                contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(towername + h.ToString());
                    myT.Commit();
                }
                if (contain)//判断是是否存在同一杆塔的同一高度的塔腿子结构块
                {
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;

                        //得到块表里面的图形
                        BlockTableRecord myBlockTableRecord;
                        myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                        ObjectId Id = myBlockTable[towername + h.ToString()];
                        BlockTableRecord myTower;
                        myTower = myT.GetObject(Id, OpenMode.ForWrite, false) as BlockTableRecord;
                        //插入块
                        BlockReference blkref = new BlockReference(insPt, Id);
                        // Rotation about Z through the insertion point by A degrees minus 90°, in
                        // radians: A = 90 gives 0, A = 0 gives -π/2, A = 180 gives +π/2.
                        Matrix3d mat = Matrix3d.Rotation(blha.A * Math.PI / 180 - Math.PI / 2, new Vector3d(0, 0, 1), insPt);
                        blkref.TransformBy(mat);                    
                        // The reference joins model space and is registered with the transaction
                        // before commit, so it is saved with the drawing.
                        myBlockTableRecord.AppendEntity(blkref);
                        myT.AddNewlyCreatedDBObject(blkref, true);
                        myT.Commit();
                    }
                }
            }

        }

        #region 插入塔部件
        /// <summary>
        /// 创建组成塔头的杆件
        /// </summary>
        /// <param name="arms">单元杆（直杆段）集</param>
        /// <param name="nps">节点信息集</param>
        /// <param name="center">偏移值</param>
        /// <returns>几何图形对象集</returns>
        private static List<Entity> CreateArm(List<Arm> arms, List<NodePoint> nps, Point3d center)
        {
            // Turns member definitions into Line entities: nodes are indexed by Num, and each arm
            // whose Node1 and Node2 are both in nps becomes one line. Arms that name nodes from
            // another part are skipped, which lets InsertTower pass the full arm list with each
            // part's node list. An empty nps or arms list gives an empty result.
            List<Entity> res = new List<Entity>();
            Dictionary<int, NodePoint> dic = new Dictionary<int, NodePoint>();
            foreach (NodePoint np in nps)
            {
                // Dictionary.Add throws ArgumentException on a repeated Num, so node numbers must
                // be unique within one node list.
                dic.Add(np.Num, np);
            }
            foreach (Arm arm in arms)
            {
                if (dic.ContainsKey(arm.Node1) && dic.ContainsKey(arm.Node2))
                {
                    NodePoint pt1 = dic[arm.Node1];
                    NodePoint pt2 = dic[arm.Node2];
                    // Node coordinates are divided by 1000 (millimetres to metres) and then
                    // shifted by center: node (1500, 0, 30000) with center (0, 0, -6) becomes
                    // (1.5, 0, 24).
                    Point3d pointS = new Point3d(pt1.X/1000.0 + center.X, pt1.Y / 1000.0 + center.Y, pt1.Z / 1000.0 + center.Z);
                    Point3d pointE = new Point3d(pt2.X / 1000.0 + center.X, pt2.Y / 1000.0 + center.Y, pt2.Z / 1000.0 + center.Z);
                    res.Add(new Line(pointS, pointE));
                }
            }
            return res;
        }
        

        /// <summary>
        /// 插入STL模型到CAD模型
        /// </summary>
        /// <param name="path">STL地址</param>
        /// <param name="name">名称</param>
        /// <param name="mats">平移旋转矩阵集</param>
        public static void InsertSTL(string path, string name, List<Matrix3d> mats,BLHA blha = null)
        {
            // Reads an STL file into a PolyFaceMesh, stores it as a block called name if no such
            // block exists, then inserts one reference and moves it through the given matrices and
            // the survey position. Only the block name decides reuse, so a second call with the
            // same name and a different path inserts the geometry of the first file.
            using (DocumentLock docloc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {

                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                //是否包含同名STL模型块
                bool contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(name);
                    myT.Commit();
                }
                // When building, the file is parsed; if SharpSTL gives null Triangles nothing is
                // committed, no block appears, and the insertion step below is skipped.
                if (!contain)//判断是是否存在同名STL模型块
                {
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        //得到块表里面的图形
                        BlockTableRecord myBlockTableRecord;
                        myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                        //读取STL
                        Common.SharpSTL stl = new Common.SharpSTL(path);
                        //建立网格模型并且添加到数据库
                        if (stl.Triangles != null)
                        {
                            // The mesh is added to model space before any vertex or face is
                            // appended, because a polyface mesh takes vertices and face records
                            // only once it is in the database.
                            PolyFaceMesh mesh = new PolyFaceMesh();
                            myBlockTableRecord.AppendEntity(mesh);
                            myT.AddNewlyCreatedDBObject(mesh, true);
                            //创建顶点，及三个构面的几何顶点
                            Dictionary<Autodesk.AutoCAD.Geometry.Point3d, int> dic = new Dictionary<Autodesk.AutoCAD.Geometry.Point3d,int>();
                            // Vertices are deduplicated by exact Point3d equality. count is
                            // incremented before use, so indices are 1-based, as PolyFaceMesh face
                            // records expect: triangles (A,B,C) and (B,C,D) give p3ds A,B,C,D and
                            // indexs 1,2,3,2,3,4.
                            int count = 0;
                            Point3dCollection p3ds = new Point3dCollection();
                            List<int> indexs = new List<int>();
                            // indexs ends with exactly three entries per triangle, in triangle
                            // order, which the face loop below relies on when it reads positions
                            // i*3 to i*3+2.
                            for (int i = 0; i < stl.Triangles.Count; i++)
                            {
                                Common.Triangle tri = stl.Triangles[i];
                                if (!dic.ContainsKey(tri.Vertex1))
                                {
                                    count++;
                                    dic.Add(tri.Vertex1, count);
                                    indexs.Add(count);
                                    p3ds.Add(tri.Vertex1);
                                }
                                else
                                {
                                    indexs.Add(dic[tri.Vertex1]);
                                }
                                if (!dic.ContainsKey(tri.Vertex2))
                                {
                                    count++;
                                    dic.Add(tri.Vertex2, count);
                                    indexs.Add(count);
                                    p3ds.Add(tri.Vertex2);
                                }
                                else
                                {
                                    indexs.Add(dic[tri.Vertex2]);
                                }
                                if (!dic.ContainsKey(tri.Vertex3))
                                {
                                    count++;
                                    dic.Add(tri.Vertex3, count);
                                    indexs.Add(count);
                                    p3ds.Add(tri.Vertex3);
                                }
                                else
                                {
                                    indexs.Add(dic[tri.Vertex3]);
                                }
                            }
                            // Vertices are appended in first-seen order, so each point's position
                            // in the mesh matches the 1-based index stored for it in dic.
                            foreach (Point3d p3d in p3ds)
                            {
                                PolyFaceMeshVertex v = new PolyFaceMeshVertex(p3d);
                                mesh.AppendVertex(v);
                                myT.AddNewlyCreatedDBObject(v, true);
                            }
                            for (int i = 0; i < stl.Triangles.Count; i++)
                            {
                                // Each face repeats its first vertex as the fourth index, which
                                // makes it three-sided. Indices are narrowed to short, so they
                                // keep their value only while the distinct vertex count stays
                                // within 32767.
                                FaceRecord fr = new FaceRecord((short)indexs[i * 3], (short)indexs[i * 3 + 1], (short)indexs[i * 3 + 2], (short)indexs[i * 3]);
                                mesh.AppendFaceRecord(fr);
                                myT.AddNewlyCreatedDBObject(fr, true);
                            }

                        
                            List<Entity> ent = new List<Entity>();
                            ent.Add(mesh);
                            // The mesh is handed to Draw.AddBlockTableRecord as the block's
                            // content; afterwards the temporary mesh is erased, so the raw mesh
                            // does not stay in model space.
                            Draw.AddBlockTableRecord(db, name, ent);
                            mesh.Erase();
                            myT.Commit();
                        }
                    }
                }

                // Same recheck as in InsertTower: insertion runs whether the block predates this
                // call or was just built.
                contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(name);
                    myT.Commit();
                }
                if (contain)//判断是是否存在同名STL模型块
                {
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;

                        //得到块表里面的图形
                        BlockTableRecord myBlockTableRecord;
                        myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                        //获取插入点，塔位
                        Point3d insPt;
                        double a;
                        // Without a BLHA the reference is placed about the origin and a is 0,
                        // which still gives a -90° turn about the origin below.
                        if (blha == null)
                        {
                            insPt = new Point3d(0, 0, 0);
                            a = 0;
                        }
                        else
                        {
                            insPt = Coor.BLtoXY2(blha);
                            a = blha.A;
                        }
                        
                        //偏移
                        Matrix3d matMd = Matrix3d.Displacement(new Vector3d(insPt.X, insPt.Y, insPt.Z));
                        //旋转
                        Matrix3d matR = Matrix3d.Rotation(a * Math.PI / 180 - Math.PI / 2, new Vector3d(0, 0, 1), insPt);
                        //插入块
                        BlockReference blkref = new BlockReference(new Point3d(0, 0, 0), myBlockTable[name]);
                        // The reference starts at the origin with no transform; all placement
                        // happens through the TransformBy calls below, applied one after another,
                        // so their order decides the result.
                        myBlockTableRecord.AppendEntity(blkref);
                        myT.AddNewlyCreatedDBObject(blkref, true);                    
                        //执行变化
                        for (int i = mats.Count; i > 0;i-- )
                        {
                            // Matrices are applied from last to first. For each one,
                            // Coor.GetRotateAngle gives three angles; the reference is rotated
                            // about X, then Y, then Z through the origin by the negated angles,
                            // and then moved by the matrix's translation. With mats built as [part
                            // matrix, .phm matrix] in InsertDevice, the .phm matrix is applied
                            // first.
                            try
                            {
                                Vector3d v3d = Coor.GetRotateAngle(mats[i - 1]);
                                Matrix3d matrix = Matrix3d.Rotation(-v3d.X, new Vector3d(1, 0, 0), new Point3d(0, 0, 0));
                                Matrix3d matrix2 = Matrix3d.Rotation(-v3d.Y, new Vector3d(0, 1, 0), new Point3d(0, 0, 0));
                                Matrix3d matrix3 = Matrix3d.Rotation(-v3d.Z, new Vector3d(0, 0, 1), new Point3d(0, 0, 0));
                                Matrix3d matMd2 = Matrix3d.Displacement(mats[i - 1].Translation);
                            
                                blkref.TransformBy(matrix);
                                blkref.TransformBy(matrix2);
                                blkref.TransformBy(matrix3);
                                blkref.TransformBy(matMd2);
                            }
                            catch(Exception e) 
                            {
                                // A failure in one matrix is printed and the loop goes on to the
                                // next one; steps of that matrix already applied stay, the rest
                                // are skipped.
                                Console.WriteLine(e.Message);
                            }
                        }
                        try
                        {
                            // The survey offset comes after all model matrices, and the azimuth
                            // rotation then turns about insPt, the moved origin, so the part turns
                            // about the tower position rather than the drawing origin.
                            blkref.TransformBy(matMd);
                            blkref.TransformBy(matR);
                        }
                        catch
                        {
                            // Only the name is printed on failure; the reference is still
                            // committed with whatever transforms succeeded.
                            Console.WriteLine(name);
                        }
                        myT.Commit();
                    }
                }
            }

        }

        /// <summary>
        /// 判断CAD模型中是否包含指定STL模型块
        /// </summary>
        /// <param name="path">STL地址</param>
        /// <param name="name">名称</param>
        public static bool ContainFitting(string path, string name)
        {
            // Makes sure an STL block called name exists, building it from path the same way
            // InsertSTL does when it is missing, and reports whether the block table has it
            // afterwards; no reference is inserted. True means the block is present, whether it
            // existed already or was just built; false results when the parsed file gives null
            // Triangles, since nothing is committed then.
            using (DocumentLock docloc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {

                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                //是否包含同名STL模型块
                bool contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(name);
                    myT.Commit();
                }
                if (!contain)//判断是是否存在同名STL模型块
                {
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        //得到块表里面的图形
                        BlockTableRecord myBlockTableRecord;
                        myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                        //读取STL
                        Common.SharpSTL stl = new Common.SharpSTL(path);
                        //建立网格模型并且添加到数据库
                        if (stl.Triangles != null)
                        {
                            PolyFaceMesh mesh = new PolyFaceMesh();
                            myBlockTableRecord.AppendEntity(mesh);
                            myT.AddNewlyCreatedDBObject(mesh, true);
                            //创建顶点，及三个构面的几何顶点
                            Dictionary<Autodesk.AutoCAD.Geometry.Point3d, int> dic = new Dictionary<Autodesk.AutoCAD.Geometry.Point3d, int>();
                            int count = 0;
                            Point3dCollection p3ds = new Point3dCollection();
                            List<int> indexs = new List<int>();
                            for (int i = 0; i < stl.Triangles.Count; i++)
                            {
                                Common.Triangle tri = stl.Triangles[i];
                                if (!dic.ContainsKey(tri.Vertex1))
                                {
                                    count++;
                                    dic.Add(tri.Vertex1, count);
                                    indexs.Add(count);
                                    p3ds.Add(tri.Vertex1);
                                }
                                else
                                {
                                    indexs.Add(dic[tri.Vertex1]);
                                }
                                if (!dic.ContainsKey(tri.Vertex2))
                                {
                                    count++;
                                    dic.Add(tri.Vertex2, count);
                                    indexs.Add(count);
                                    p3ds.Add(tri.Vertex2);
                                }
                                else
                                {
                                    indexs.Add(dic[tri.Vertex2]);
                                }
                                if (!dic.ContainsKey(tri.Vertex3))
                                {
                                    count++;
                                    dic.Add(tri.Vertex3, count);
                                    indexs.Add(count);
                                    p3ds.Add(tri.Vertex3);
                                }
                                else
                                {
                                    indexs.Add(dic[tri.Vertex3]);
                                }
                            }
                            foreach (Point3d p3d in p3ds)
                            {
                                PolyFaceMeshVertex v = new PolyFaceMeshVertex(p3d);
                                mesh.AppendVertex(v);
                                myT.AddNewlyCreatedDBObject(v, true);
                            }
                            for (int i = 0; i < stl.Triangles.Count; i++)
                            {
                                FaceRecord fr = new FaceRecord((short)indexs[i * 3], (short)indexs[i * 3 + 1], (short)indexs[i * 3 + 2], (short)indexs[i * 3]);
                                mesh.AppendFaceRecord(fr);
                                myT.AddNewlyCreatedDBObject(fr, true);
                            }


                            List<Entity> ent = new List<Entity>();
                            ent.Add(mesh);
                            Draw.AddBlockTableRecord(db, name, ent);
                            mesh.Erase();
                            myT.Commit();
                        }
                    }
                }
                // The return value comes from a new transaction, so it sees what the build
                // transaction committed.
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    contain = myBlockTable.Has(name);
                    myT.Commit();
                }
                return contain;
            }
        }

        /// <summary>
        /// 插入拉线金具
        /// </summary>
        /// <param name="td"></param>
        /// <param name="blha"></param>
        public static void InsertDevice(TowerDevice td,BLHA blha)
        {
            //文件的后缀名的目录
            FileInfo finfo = new FileInfo(td.BaseFamily.Path);

            // Paths come from the .fam file's location: for <root>\X\a.fam, familyname is a.dev,
            // g_Path is <root>\X\, and the .phm and STL files are sought in the PHM and MOD
            // folders beside X, i.e. <root>\PHM\ and <root>\MOD\. Replace swaps every ".fam" in
            // the string, not just the extension.
            string filename = finfo.Name;
            string familyname = finfo.Name.Replace(".fam", ".dev");

            //杆塔整体所在文件夹
            string g_Path = finfo.Directory.FullName + "\\";
            //阶段文件所在
            string phm_Path = finfo.Directory.Parent.FullName + "\\PHM\\";
            //模块文件所在
            string mod_Path = finfo.Directory.Parent.FullName + "\\MOD\\";
            //获取装配体信息
            Dev dev_Base = new Dev(td.BaseFamily.Path.Replace(".fam", ".dev"));

            //矩阵数据集
            List<Matrix3d> mats = new List<Matrix3d>();


            // This method itself creates only per-part STL blocks, through ContainFitting, so the
            // reference insert further down runs when a block called familyname is present in the
            // drawing.
            using (DocumentLock docloc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {

                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                //是否包含该装配体
                bool contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(familyname);
                    myT.Commit();
                }
                if (!contain)//判断是是否存在装配体块
                {
                     //校验各个模型的存储
                    bool all_is_contained = true;

                    // When the assembly block is missing, each part is resolved in three steps:
                    // its .dev file under g_Path names a .phm file under phm_Path, which names an
                    // STL file under mod_Path; ContainFitting then builds that STL block keyed by
                    // the STL file name. An empty SolidModels list in the .dev or .phm makes the
                    // [0] access throw.
                    foreach (SolidModel sm in dev_Base.SolidModels)
                    {
                        // Only the first solid model of each part file and of its .phm file is
                        // followed.
                        Dev dev = new Dev(g_Path + sm.Model);
                        
                        Phm phm = new Phm(phm_Path+dev.SolidModels[0].Model);

                        all_is_contained = all_is_contained && GIMModel.ContainFitting(mod_Path + phm.SolidModels[0].Model, phm.SolidModels[0].Model);
                    }
                }

                contain = false;
                //创建块块
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    //得到块表
                    BlockTable myBlockTable;
                    myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                    //得到头结构信息
                    contain = myBlockTable.Has(familyname);
                    myT.Commit();
                }
                if (contain)//判断是是否存在装配体块
                {
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        //得到块表里面的图形
                        BlockTableRecord myBlockTableRecord;
                        myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                        // The survey offset and the azimuth rotation about the moved point are
                        // applied last, as in InsertSTL.
                        Point3d insPt = Coor.BLtoXY2(blha);
                        Matrix3d matMd = Matrix3d.Displacement(new Vector3d(insPt.X, insPt.Y, insPt.Z));
                        //旋转
                        Matrix3d matR = Matrix3d.Rotation(blha.A * Math.PI / 180 - Math.PI / 2, new Vector3d(0, 0, 1), insPt);
                        //插入块
                        BlockReference blkref = new BlockReference(new Point3d(0,0,0), myBlockTable[familyname]);
                        myBlockTableRecord.AppendEntity(blkref);
                        myT.AddNewlyCreatedDBObject(blkref, true);
                        for (int i = mats.Count; i > 0; i--)
                        {
                            try
                            {
                                Vector3d v3d = Coor.GetRotateAngle(mats[i - 1]);
                                Matrix3d matrix = Matrix3d.Rotation(-v3d.X, new Vector3d(1, 0, 0), new Point3d(0, 0, 0));
                                Matrix3d matrix2 = Matrix3d.Rotation(-v3d.Y, new Vector3d(0, 1, 0), new Point3d(0, 0, 0));
                                Matrix3d matrix3 = Matrix3d.Rotation(-v3d.Z, new Vector3d(0, 0, 1), new Point3d(0, 0, 0));
                                Matrix3d matMd2 = Matrix3d.Displacement(mats[i - 1].Translation);

                                blkref.TransformBy(matrix);
                                blkref.TransformBy(matrix2);
                                blkref.TransformBy(matrix3);
                                blkref.TransformBy(matMd2);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                            }
                        }
                        try
                        {
                            blkref.TransformBy(matMd);
                            blkref.TransformBy(matR);
                        }
                        catch
                        {
                            Console.WriteLine(familyname);
                        }
                        myT.Commit();
                    }
                }

                // Separately from the assembly block, each part of the base .dev is inserted as
                // its own STL reference; ModelNum gates this loop while SolidModels drives it.
                if (dev_Base.ModelNum > 0)
                {
                    foreach (SolidModel sm in dev_Base.SolidModels)
                    {
                        // mats is rebuilt for each part. Identity matrices are left out, so a part
                        // whose two matrices are both identity is placed only by the survey offset
                        // and azimuth turn; otherwise the part's matrix is added first and the
                        // .phm matrix second, and InsertSTL applies them in reverse order.
                        mats = new List<Matrix3d>();
                        Dev dev = new Dev(g_Path + sm.Model);
                        //记录转换矩阵1
                        if(!sm.Matrix.Equals(Matrix3d.Identity))
                            mats.Add(sm.Matrix);

                        Phm phm = new Phm(phm_Path + dev.SolidModels[0].Model);

                        if (!phm.SolidModels[0].Matrix.Equals(Matrix3d.Identity))
                            mats.Add(phm.SolidModels[0].Matrix);
                    
                        // The STL file name also serves as the block name, matching the name
                        // ContainFitting used, so a block built above is reused here.
                        InsertSTL(mod_Path + phm.SolidModels[0].Model, phm.SolidModels[0].Model, mats, blha);
                    }
                }
            }
            
        }

        /// <summary>
        /// 插入子导线
        /// </summary>
        /// <param name="wire"></param>
        public static void InsertWire(GIM.Project.Wire wire)
        {
            // Draws one catenary per subconductor between two attachment towers: each end point is
            // the origin moved by that end's per-subconductor matrix, turned by that tower's
            // azimuth about the origin, then shifted to the tower's drawing position.
            Point3d pt0 = Coor.BLtoXY2(wire.Pt0.BLHA);
            Point3d pt1 = Coor.BLtoXY2(wire.Pt1.BLHA);
            Point3d pt0d = new Point3d();
            Point3d pt1d = new Point3d();
            // Diagnostic output only; the three coordinates are concatenated with no separators.
            Console.Write(pt0.X.ToString() + pt0.Y.ToString() + pt0.Z.ToString());
            Console.Write(pt1.X.ToString() + pt1.Y.ToString() + pt1.Z.ToString());

            // The origin serves both as the point that is transformed and as the center of the
            // azimuth rotations.
            Point3d rPoint = new Point3d(0, 0, 0);
            try
            {
                // Matrixs on both ends is indexed by subconductor, so each needs at least Split
                // entries; an exception, such as an index out of range, ends the loop and keeps
                // the subconductors already drawn. A Split of zero or less draws nothing.
                for (int i = 0; i < wire.Split; i++)
                {
                    Matrix3d rot0 = Matrix3d.Rotation(wire.Pt0.BLHA.A * Math.PI / 180 - Math.PI / 2, new Vector3d(0, 0, 1), rPoint);

                    // Transforming the origin keeps only the matrix's translation: a matrix that
                    // moves by (0.2, 0, -1) yields (0.2, 0, -1), whatever its rotation part.
                    Point3d pt02d = rPoint.TransformBy(wire.Pt0.Matrixs[i]);
                    pt02d = pt02d.TransformBy(rot0);
                    // The tower point is added after the rotation, so the local offset turns with
                    // the tower: with A = 0 the rotation is -90°, turning (0.2, 0, -1) into (0,
                    // -0.2, -1) before the shift.
                    pt0d = pt02d.Add(pt0.GetAsVector());

                    Matrix3d rot1 = Matrix3d.Rotation(wire.Pt1.BLHA.A * Math.PI / 180 - Math.PI / 2, new Vector3d(0, 0, 1), rPoint);

                    Point3d pt12d = rPoint.TransformBy(wire.Pt1.Matrixs[i]);
                    pt12d = pt12d.TransformBy(rot1);
                    pt1d = pt12d.Add(pt1.GetAsVector());

                    // K is multiplied by 1000 before Draw.CatenaryK takes it.
                    Draw.CatenaryK(pt0d, pt1d, wire.K * 1000);
                }
            }
            catch (Exception e)
            {
                // A failure ends drawing for the remaining subconductors; only the message is
                // printed.
                Console.WriteLine(e.Message);
            }
            // After the loop these hold the last subconductor's end points, or the origin when
            // nothing was computed.
            Console.Write(pt0d.X.ToString() + pt0d.Y.ToString() + pt0d.Z.ToString());
            Console.Write(pt1d.X.ToString() + pt1d.Y.ToString() + pt1d.Z.ToString());
        }
        #endregion

        /// <summary>
        /// 插入基础
        /// </summary>
        /// <param name="bs"></param>
        public static void InsertBase(Base bs, BLHA blha, Matrix3d mx)
        {
            // Draws only the foundation type checked below; any other Type returns without
            // drawing. For that type it builds a block of up to three solids from the dimensions
            // and inserts it with the given matrix, the survey position and the azimuth.
            using (DocumentLock docloc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {

                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                ObjectId btrId = new ObjectId();
                if (bs.Type == "灌注桩单桩基础")
                {
                    // The as-cast gives null when bs is not a BaseGuanZhu, so a matching Type must
                    // come with that class or the next line throws NullReferenceException.
                    BaseGuanZhu g = bs as BaseGuanZhu;

                    // Dimensions are scaled by 1/1000, as the tower node coordinates are.
                    double h1 = g.H1 / 1000.0;
                    double h2 = g.H2 / 1000.0;
                    double h3 = g.H3 / 1000.0;
                    double h4 = g.H4 / 1000.0;
                    double d = g.d / 1000.0;
                    double D = g.D / 1000.0;

                    //是否包含该基础块
                    bool Contain = false;
                    //创建块块
                    string basename = g.Type + h1.ToString("F3") + h2.ToString("F3") + h3.ToString("F3") + h4.ToString("F3") + d.ToString("F3") + D.ToString("F3");
                    // The block name joins Type and the six scaled dimensions with three decimals
                    // each, e.g. H1 = 1500 gives "1.500", so foundations whose scaled sizes round
                    // to the same three decimals share one block.
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        //得到头结构信息
                        Contain = myBlockTable.Has(basename);
                        myT.Commit();
                    }
                    if (!Contain)//判断是是否存在同一尺寸的基础块
                    {
                        using (Transaction myT = db.TransactionManager.StartTransaction())
                        {
                            //得到块表
                            BlockTable myBlockTable;
                            myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                            //得到块表里面的图形
                            BlockTableRecord myBlockTableRecord;
                            myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                            //创建编辑器对象
                            Editor ed = doc.Editor;


                            List<Entity> ent = new List<Entity>();
                            Point3d insertPoint = new Point3d(0, 0, 0);
                            // Each solid is added only when its height is non-zero. Their start
                            // points step down from the origin by h1 and then h1 + h2, so the
                            // pieces stack: a cylinder of height h1 and size d, a frustum of
                            // height h2 given d, d, D, and a cylinder of height h3 and size D.
                            if (h1 != 0)
                            {
                                Entity zhuside = Draw.Cylinder(insertPoint, h1, d);
                                ent.Add(zhuside);
                            }
                            if (h2 != 0)
                            {
                                Entity tousheng = Draw.Frustum(insertPoint.Add(new Vector3d(0, 0, -h1)), h2, d, d, D);
                                ent.Add(tousheng);

                            }
                            if (h3 != 0)
                            {
                                Entity disheng = Draw.Cylinder(insertPoint.Add(new Vector3d(0, 0, -h1 - h2)), h3, D);
                                ent.Add(disheng);
                            }
                            // The solids are stored under basename; when all three heights are
                            // zero the list handed over is empty.
                            btrId = Draw.AddBlockTableRecord(db, basename, ent);
                            myT.Commit();
                        }
                    }

                    Contain = false;
                    //创建块块
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        //得到块表
                        BlockTable myBlockTable;
                        myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        //得到头结构信息
                        Contain = myBlockTable.Has(basename);
                        myT.Commit();
                    }
                    // Insertion follows the recheck, so it runs whether the block existed before
                    // or was just built.
                    if (Contain)//判断是是否存在同一尺寸的基础块
                    {
                        using (Transaction myT = db.TransactionManager.StartTransaction())
                        {
                            //得到块表
                            BlockTable myBlockTable;
                            myBlockTable = myT.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                            //得到块表里面的图形
                            BlockTableRecord myBlockTableRecord;
                            myBlockTableRecord = myT.GetObject(myBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord;
                            ObjectId Id = myBlockTable[basename];
                            //插入块
                            BlockReference blkref = new BlockReference(new Point3d(0,0,0), Id);
                            // mx is applied first, in block coordinates about the origin, before
                            // the survey offset and the azimuth turn.
                            blkref.TransformBy(mx);
                            //坐标转换
                            Point3d insert = Coor.BLtoXY2(blha);
                            // The block is built downward from its origin, so the pile top goes to the
                            // surveyed height.
                            Matrix3d matrix = Matrix3d.Displacement(new Vector3d(insert.X, insert.Y, insert.Z));
                            blkref.TransformBy(matrix);
                            //旋转
                            Matrix3d mat = Matrix3d.Rotation(blha.A * Math.PI / 180 - Math.PI / 2, new Vector3d(0, 0, 1), insert);
                            // The azimuth turn is about the survey point after the move, using the
                            // same A-minus-90° rule as towers and fittings.
                            blkref.TransformBy(mat);
                            myBlockTableRecord.AppendEntity(blkref);
                            myT.AddNewlyCreatedDBObject(blkref, true);
                            myT.Commit();
                        }
                    }
                }
            }
        }

    }
}
