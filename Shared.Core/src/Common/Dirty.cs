/*
 * Pairs a value with a dirty flag. Modify edits the value in place and marks it dirty, while
 * Update edits it and marks it clean.
 */
namespace Shared.Core.Common
{public class Dirty<T> {public delegate void DModify(ref T value);
public Dirty(T value, bool bDirty = true) { _value = value; IsDirty = bDirty; }
public T Value { get { return _value; } }
private bool _isDirty;
public bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }
public void Modify(DModify modify) { modify(ref _value); IsDirty = true; }
public void Update(DModify update) { update(ref _value); IsDirty = false; }
private T _value; } }
