/*
 * Makes an object read-only once Freeze sets its volatile flag. The Freeze<T> helpers assign a
 * field only while it is unfrozen and throw ReadOnlyException after that.
 */
using System.Data;
using System.Xml.Serialization;

namespace Shared.Core.Common
{public class Freezable : IFreezable {private volatile bool _bIsFrozen;
protected Freezable() { _bIsFrozen=false; }
[XmlIgnore] public bool IsFrozen { get { return _bIsFrozen; } }
public virtual void Freeze() { _bIsFrozen=true; }
public void Freeze<T>(ref T obj, T newObj) { if (IsFrozen) throw new ReadOnlyException(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6954)); obj=newObj; }
/// <summary>
/// Checks the flag of the IFreezable passed in rather than this object's own flag.
/// </summary>
public static void Freeze<T>(IFreezable freezable, ref T obj, T newObj) {
if (freezable.IsFrozen) throw new ReadOnlyException(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6954));
obj=newObj; } } }
