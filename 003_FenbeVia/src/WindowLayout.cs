namespace FenbeVia
{
    /// <summary>
    /// Where the reference pane stands: in its own task pane beside the translation pane
    /// (SingleMode) or inside the translation pane (CombineMode).
    /// </summary>
    public enum WindowLayout { SingleMode, CombineMode }

    /// <summary>What an export holds: the target text alone, or source and target.</summary>
    public enum ViewType { Tar, Bilingual }

    /// <summary>Asks the host to reset the translation pane's width (TransKernelForm.FuncSetCTPWidth).</summary>
    public delegate void SetCustomTaskPaneWidth();
}
