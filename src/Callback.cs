/// <summary>
/// Unity端的委托
/// </summary>
public delegate void Callback();

/// <summary>
/// Unity端的委托
/// </summary>
/// <typeparam name="T">传入参数</typeparam>
/// <param name="arg1"></param>
public delegate void Callback<T>(T arg1);

/// <summary>
/// Unity端的委托
/// </summary>
/// <typeparam name="T">传入参数类型1</typeparam>
/// <typeparam name="U">传入参数类型2</typeparam>
/// <param name="arg1"></param>
/// <param name="arg2"></param>
public delegate void Callback<T, U>(T arg1, U arg2);

/// <summary>
/// Unity端的委托
/// </summary>
/// <typeparam name="T">参数类型1</typeparam>
/// <typeparam name="U">参数类型2</typeparam>
/// <typeparam name="V">参数类型3</typeparam>
/// <param name="arg1"></param>
/// <param name="arg2"></param>
/// <param name="arg3"></param>
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
