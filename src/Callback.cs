/// <summary>
/// 通用回调
/// </summary>
public delegate void Callback();

public delegate void Callback<T>(T arg);
