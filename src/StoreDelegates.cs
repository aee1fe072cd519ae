/// <summary>
/// Store callbacks: purchase success with an item id, error, request end and restore end.
/// </summary>
public delegate void purchaseCompliteDelegate(string itemId);

public delegate void purchaseErrorDelegate();

public delegate void requestEndDelegate();

public delegate void restoreEndDelegate();
