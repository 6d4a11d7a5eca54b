/*
 * Stand-in for the Visual Studio automation model (EnvDTE), continued: the text of an open
 * document and edit points in it. An edit point is a place in the text; when text is inserted at
 * or before it, or deleted before it, it moves so that it stays with the text after it (a point
 * inside deleted text goes to the start of the deletion). Only the members the template manager's
 * Wizard calls do anything; every other member throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EnvDTE.StandIn
{
    /// <summary>The text of a document, with every edit point made in it.</summary>
    public class StandInTextDocument : TextDocument
    {
        private readonly Document _parent;
        private readonly List<StandInEditPoint> _points = new List<StandInEditPoint>();

        internal StandInTextDocument(Document parent, string text)
        {
            _parent = parent;
            Text = new StringBuilder(text);
        }

        internal StringBuilder Text { get; }

        internal void Track(StandInEditPoint point) => _points.Add(point);

        internal void Insert(int at, string s)
        {
            Text.Insert(at, s);
            foreach (StandInEditPoint p in _points)
                if (p.Offset >= at)
                    p.Offset += s.Length;
        }

        internal void Delete(int from, int to)
        {
            Text.Remove(from, to - from);
            foreach (StandInEditPoint p in _points)
                p.Offset = p.Offset >= to ? p.Offset - (to - from) : Math.Min(p.Offset, from);
        }

        public Document Parent => _parent;
        public TextPoint StartPoint => new StandInEditPoint(this, 0);

        // Not used by the wizard
        public DTE DTE => throw new NotImplementedException();
        public TextSelection Selection => throw new NotImplementedException();
        public TextPoint EndPoint => throw new NotImplementedException();
        public string Language { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Type => throw new NotImplementedException();
        public int IndentSize => throw new NotImplementedException();
        public int TabSize => throw new NotImplementedException();
        public void ClearBookmarks() => throw new NotImplementedException();
        public bool MarkText(string Pattern, int vsFindOptionsValue) => throw new NotImplementedException();
        public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags) => throw new NotImplementedException();
        public EditPoint CreateEditPoint(TextPoint TextPoint) => throw new NotImplementedException();
        public bool ReplaceText(string FindText, string ReplaceText, int vsFindOptionsValue) => throw new NotImplementedException();
        public void PrintOut() => throw new NotImplementedException();
    }

    /// <summary>A place in the text, counted in characters from its start.</summary>
    public class StandInEditPoint : EditPoint
    {
        private readonly StandInTextDocument _document;

        internal StandInEditPoint(StandInTextDocument document, int offset)
        {
            _document = document;
            Offset = offset;
            document.Track(this);
        }

        internal int Offset { get; set; }

        /// <summary>A point, or a count of characters from this point.</summary>
        private int End(object PointOrCount)
        {
            StandInEditPoint point = PointOrCount as StandInEditPoint;
            // Visual Studio accepts any TextPoint as PointOrCount. Here a point of another class
            // is not recognised and goes to Convert.ToInt32, which throws unless the object
            // converts to a number.
            return point != null ? point.Offset : Offset + Convert.ToInt32(PointOrCount);
        }

        public EditPoint CreateEditPoint() => new StandInEditPoint(_document, Offset);

        /// <summary>
        /// Finds the text from this point on, ignoring case unless vsFindOptionsMatchCase is given;
        /// moves this point to the start of the match and sets EndPoint to its end.
        /// </summary>
        public bool FindPattern(string Pattern, int vsFindOptionsValue, ref EditPoint EndPoint, ref TextRanges Tags)
        {
            // Visual Studio runs a regular-expression search when this flag is given. This stub
            // throws instead.
            if ((vsFindOptionsValue & (int)vsFindOptions.vsFindOptionsRegularExpression) != 0)
                throw new NotImplementedException("Regular expressions");
            bool matchCase = (vsFindOptionsValue & (int)vsFindOptions.vsFindOptionsMatchCase) != 0;
            // Only the match-case and regular-expression flags are read. Other flags, such as
            // whole word or backwards, are ignored, so such searches run as plain forward searches
            // from this point, whereas Visual Studio honours them.
            int at = _document.Text.ToString().IndexOf(Pattern, Offset, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                return false;
            Offset = at;
            EndPoint = new StandInEditPoint(_document, at + Pattern.Length);
            return true;
        }

        public string GetText(object PointOrCount)
        {
            int end = End(PointOrCount);
            return _document.Text.ToString(Math.Min(Offset, end), Math.Abs(end - Offset));
        }

        public void Delete(object PointOrCount)
        {
            int end = End(PointOrCount);
            _document.Delete(Math.Min(Offset, end), Math.Max(Offset, end));
        }

        /// <summary>Inserts at this point, which then stands after the new text.</summary>
        public void Insert(string Text) => _document.Insert(Offset, Text);

        /// <summary>
        /// Visual Studio accepts any TextPoint here. This stub casts, so a point not made by these
        /// classes throws InvalidCastException.
        /// </summary>
        public void MoveToPoint(TextPoint Point) => Offset = ((StandInEditPoint)Point).Offset;

        // Not used by the wizard
        public DTE DTE => throw new NotImplementedException();
        public TextDocument Parent => throw new NotImplementedException();
        public int Line => throw new NotImplementedException();
        public int LineCharOffset => throw new NotImplementedException();
        public int AbsoluteCharOffset => throw new NotImplementedException();
        public int DisplayColumn => throw new NotImplementedException();
        public bool AtEndOfDocument => throw new NotImplementedException();
        public bool AtStartOfDocument => throw new NotImplementedException();
        public bool AtEndOfLine => throw new NotImplementedException();
        public bool AtStartOfLine => throw new NotImplementedException();
        public int LineLength => throw new NotImplementedException();
        public CodeElement get_CodeElement(vsCMElement Scope) => throw new NotImplementedException();
        public bool EqualTo(TextPoint Point) => throw new NotImplementedException();
        public bool LessThan(TextPoint Point) => throw new NotImplementedException();
        public bool GreaterThan(TextPoint Point) => throw new NotImplementedException();
        public bool TryToShow(vsPaneShowHow How, object PointOrCount) => throw new NotImplementedException();
        public void CharLeft(int Count) => throw new NotImplementedException();
        public void CharRight(int Count) => throw new NotImplementedException();
        public void EndOfLine() => throw new NotImplementedException();
        public void StartOfLine() => throw new NotImplementedException();
        public void EndOfDocument() => throw new NotImplementedException();
        public void StartOfDocument() => throw new NotImplementedException();
        public void WordLeft(int Count) => throw new NotImplementedException();
        public void WordRight(int Count) => throw new NotImplementedException();
        public void LineUp(int Count) => throw new NotImplementedException();
        public void LineDown(int Count) => throw new NotImplementedException();
        public void MoveToLineAndOffset(int Line, int Offset) => throw new NotImplementedException();
        public void MoveToAbsoluteOffset(int Offset) => throw new NotImplementedException();
        public void SetBookmark() => throw new NotImplementedException();
        public void ClearBookmark() => throw new NotImplementedException();
        public bool NextBookmark() => throw new NotImplementedException();
        public bool PreviousBookmark() => throw new NotImplementedException();
        public void PadToColumn(int Column) => throw new NotImplementedException();
        public void InsertFromFile(string File) => throw new NotImplementedException();
        public string GetLines(int Start, int ExclusiveEnd) => throw new NotImplementedException();
        public void Copy(object PointOrCount, bool Append) => throw new NotImplementedException();
        public void Cut(object PointOrCount, bool Append) => throw new NotImplementedException();
        public void Paste() => throw new NotImplementedException();
        public bool ReadOnly(object PointOrCount) => throw new NotImplementedException();
        public bool ReplacePattern(TextPoint Point, string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags) => throw new NotImplementedException();
        public void Indent(TextPoint Point, int Count) => throw new NotImplementedException();
        public void Unindent(TextPoint Point, int Count) => throw new NotImplementedException();
        public void SmartFormat(TextPoint Point) => throw new NotImplementedException();
        public void OutlineSection(object PointOrCount) => throw new NotImplementedException();
        public void ReplaceText(object PointOrCount, string Text, int Flags) => throw new NotImplementedException();
        public void ChangeCase(object PointOrCount, vsCaseOptions How) => throw new NotImplementedException();
        public void DeleteWhitespace(vsWhitespaceOptions Direction) => throw new NotImplementedException();
    }
}
