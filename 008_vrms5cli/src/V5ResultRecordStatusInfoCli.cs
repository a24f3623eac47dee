/// <summary>
/// 録画・配信開始の結果通知情報
/// </summary>
public class V5ResultRecordStatusInfoCli
{
    /// <summary>
    /// Both fields are public and set once by the constructor from the values given, with no check
    /// that a reason fits the status.
    /// </summary>
    public vrms5cli.V5ResultRecordStatus_tag status;
    public vrms5cli.V5ErrorReason_tag reason;
    public V5ResultRecordStatusInfoCli(vrms5cli.V5ResultRecordStatus_tag status, vrms5cli.V5ErrorReason_tag reason)
    {
        this.status = status;
        this.reason = reason;
    }
}
