/// <summary>
/// Declares a string callback delegate and a scroll interface with a page setter.
/// </summary>
public delegate void SaveNewConfigText(string arg);

public interface IScrollDelegate {

    void setPage(int i);
}
