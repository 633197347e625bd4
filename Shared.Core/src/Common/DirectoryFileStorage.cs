/*
 * Stores named files as files on disk, under the root directory or a segment subdirectory. Every
 * operation first maps the name to a path through GetFilePath.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Shared.Core.Common
{public class DirectoryFileStorage : AbstractFileStorage { public DirectoryFileStorage(string strRootDirectory, string strSegment, bool bPrependSegmentToKey)
: base(strRootDirectory, strSegment, bPrependSegmentToKey) { }
private string GetFilePath(string strName) {
string strId=GetFileId(strName);
// The path goes under RootDir when the segment is empty, or when it is set and prepended to the
// key. Otherwise it goes under SegmentPath.
if((_bPrependSegmentToKey&&!string.IsNullOrWhiteSpace(Segment))||string.IsNullOrWhiteSpace(Segment)) return Path.Combine(RootDir, strId);
return Path.Combine(SegmentPath, strId); }
public override bool Exists(string strName) { return CoreTools.IsFile(GetFilePath(strName)); }
public override bool TryGetSize(string strName, out long iSize) { string strFile=GetFilePath(strName);
// A missing file throws FileNotFoundException, which is an IOException, so this returns false with
// a size of 0.
try { iSize=new FileInfo(strFile).Length; return true; }
catch (IOException) { iSize=0; return false; } }
public override Stream Read(string strName) { string strFile=GetFilePath(strName);
// Returns null when the file is missing. The caller owns and must dispose the returned stream.
if (File.Exists(strFile)) return new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.Read);
return null; }
public override void Remove(string strName) { CoreTools.DeleteFileQuietly(GetFilePath(strName)); }
public override void Write(string strName, Action<Stream> writeToStream, bool bCheckIfExists) {
// The parent directory is created first. FileMode.Create truncates an existing file before
// writeToStream runs.
string strPath=GetFilePath(strName); CoreTools.CreateDirectory(Path.GetDirectoryName(strPath)); using (FileStream fs=new FileStream(strPath, FileMode.Create, FileAccess.Write, FileShare.None)) writeToStream(fs); }
public override IEnumerable<string> GetFiles() {
// Lists every file beneath SegmentPath recursively and maps each path back through GetFileId.
foreach (string strFile in Directory.EnumerateFiles(SegmentPath, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(756), SearchOption.AllDirectories)) yield return GetFileId(strFile); } } }
