/// <summary>
/// Page names whose numbers index UIManager.pages; NoticeDaily is 0, the first page.
/// </summary>
public enum PanelName
{
    NoticeDaily
}
