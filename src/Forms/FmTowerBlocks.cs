namespace QUANORO.Forms
{
    // The eight tower dialogs of FmInsertTa. Each names its ChangePhase.dwg block and its conductor
    // attributes in the slot order FmChooseLoop.GetTowers gives them (slot 0, 1, 2 of each circuit).

    /// <summary>单回路塔 JL</summary>
    public class FmJL : FmTowerBlock
    {
        public FmJL() : base("JL", true, "G1 右边相", "G3 中相", "G2 左边相") { }
    }

    /// <summary>单回路塔 JR</summary>
    public class FmJR : FmTowerBlock
    {
        public FmJR() : base("JR", true, "G1 右边相", "G3 中相", "G2 左边相") { }
    }

    /// <summary>双回路塔 SJL</summary>
    public class FmSJL : FmTowerBlock
    {
        public FmSJL() : base("SJL", true, "G1 上相", "G2 中相", "G3 下相", "G4 上相", "G5 中相", "G6 下相") { }
    }

    /// <summary>双回路塔 SJR</summary>
    public class FmSJR : FmTowerBlock
    {
        public FmSJR() : base("SJR", true, "G1 上相", "G2 中相", "G3 下相", "G4 上相", "G5 中相", "G6 下相") { }
    }

    /// <summary>单回路架构 JGL</summary>
    public class FmJGL : FmTowerBlock
    {
        public FmJGL() : base("JGL", false, "G1 右相", "G2 中相", "G3 左相") { }
    }

    /// <summary>单回路架构 JGR</summary>
    public class FmJGR : FmTowerBlock
    {
        public FmJGR() : base("JGR", false, "G1 右相", "G2 中相", "G3 左相") { }
    }

    /// <summary>双回路架构 SJGL</summary>
    public class FmSJGL : FmTowerBlock
    {
        public FmSJGL() : base("SJGL", false, "G1 右相", "G2 中相", "G3 左相", "G4 右相", "G5 中相", "G6 左相") { }
    }

    /// <summary>双回路架构 SJGR</summary>
    public class FmSJGR : FmTowerBlock
    {
        public FmSJGR() : base("SJGR", false, "G1 右相", "G2 中相", "G3 左相", "G4 右相", "G5 中相", "G6 左相") { }
    }
}
