/*
 * The picture control that draws and edits measuring shapes over a thermal image. It paints the
 * image, the blend overlay, the shapes with their names and temperatures, the whole-image
 * max/min/middle markers, the cursor temperature and the palette legend, and keeps the layout
 * on resize. With the mouse it draws a new shape of the DrawMode kind, or, with DrawMode None,
 * selects, moves and resizes unlocked shapes; a double click locks a shape. Delete removes the
 * selected shape and the arrow keys move it. Shapes live in thermal pixels; IrImageRect maps
 * them to the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IRImageView.DrawIRObj;

namespace IRImageView
{
    /// <summary>
    /// Which shapes are shown. None hides them all; Point, Line, Rect and IRObjLinePoinToPoint
    /// show one kind; the other values show every shape. It is saved as its value minus 1.
    /// </summary>
    public enum IRObjShowType
    {
        None = 0,
        All = 1,
        Point = 2,
        Line = 3,
        Rect = 4,
        IRObjLinePoinToPoint = 5,
        Max_Min_Point = 6,
        TempNum = 7,
        OnlyExternal = 8,
        /// <summary>
        /// Every shape, as All
        /// </summary>
        GlobalTemperature = All,
        /// <summary>
        /// No shape, as None
        /// </summary>
        CloseTemperature = None
    }

    /// <summary>
    /// Holds the shapes in one list per kind, paints them and edits them with the mouse and keys.
    /// </summary>
    public class IRPictureBox : BaseEditView
    {
        /// <summary>
        /// The last Key given to an added shape
        /// </summary>
        protected int keyid;
        /// <summary>
        /// The shape being drawn, moved or resized while the left button is down
        /// </summary>
        protected IRDrawBaseObj selectobj;
        /// <summary>
        /// The selected shape
        /// </summary>
        protected IRDrawBaseObj clickObj;
        protected List<IRPointObj> irPoitList = new List<IRPointObj>();
        protected List<IRLineObj> irLineList = new List<IRLineObj>();
        protected List<IRRectObj> irRectList = new List<IRRectObj>();
        protected List<IRPointToPointObj> irPointToPointList = new List<IRPointToPointObj>();
        /// <summary>
        /// While dragging: the handle being moved, or -1 when the whole shape moves
        /// </summary>
        int dragHandle;
        /// <summary>
        /// While dragging: true for a new shape not yet added
        /// </summary>
        bool drawing;
        /// <summary>
        /// While dragging: true once the shape has changed
        /// </summary>
        bool dragged;
        PointF dragLast;
        /// <summary>
        /// The bitmap last returned by GetIRDrawImage
        /// </summary>
        Bitmap drawImage;

        public IRPictureBox()
        {
            // A PictureBox takes no focus by default; the keys need it.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        public List<IRPointObj> ListPoint
        {
            get { return irPoitList; }
        }

        public List<IRLineObj> ListLine
        {
            get { return irLineList; }
        }

        public List<IRRectObj> ListRect
        {
            get { return irRectList; }
        }

        public List<IRPointToPointObj> ListPointToPoint
        {
            get { return irPointToPointList; }
        }

        /// <summary>
        /// The selected shape; setting it selects another one and repaints.
        /// </summary>
        public IRDrawBaseObj ClickObj
        {
            get { return clickObj; }
            set
            {
                clickObj = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Formats a temperature (°C) for the labels.
        /// </summary>
        protected virtual string tempToString(float temp)
        {
            return temp.ToString("0.0");
        }

        /// <summary>
        /// Adds a shape to the list of its kind, gives it a new Key and, when its Index is 0, the
        /// smallest number its kind doesn't use yet. It doesn't count as an edit (loading adds).
        /// </summary>
        public virtual void AddDrawObj(IRDrawBaseObj obj)
        {
            obj.Key = ++keyid;
            if (obj.Index == 0)
            {
                List<int> used = new List<int>();
                foreach (IRDrawBaseObj o in allObj())
                    if (o.Type == obj.Type)
                        used.Add(o.Index);
                obj.Index = 1;
                while (used.Contains(obj.Index))
                    obj.Index++;
            }
            switch (obj.Type)
            {
                case IRObjType.Point:
                    irPoitList.Add((IRPointObj)obj);
                    break;
                case IRObjType.Line:
                    irLineList.Add((IRLineObj)obj);
                    break;
                case IRObjType.Rect:
                    irRectList.Add((IRRectObj)obj);
                    break;
                case IRObjType.PointToPoint:
                    irPointToPointList.Add((IRPointToPointObj)obj);
                    break;
            }
            this.Invalidate();
        }

        /// <summary>
        /// Sets a shape's parameters: emissivity 0..1, distance m, offset, ambient and reflected
        /// °C, humidity in percent.
        /// </summary>
        public virtual void setObjParameter(IRDrawBaseObj obj, float ess, float dist, float offset, float env, float humid, float reflec)
        {
            obj.Tempobj.Eess = ess;
            obj.Tempobj.Dist = dist;
            obj.Tempobj.Offset = offset;
            obj.Tempobj.Env = env;
            obj.Tempobj.Humid = humid;
            obj.Tempobj.Reflec = reflec;
            updataObj = true;
        }

        /// <summary>
        /// Changes only the selected shape's emissivity.
        /// </summary>
        public void setClickObjParameter(float emiss)
        {
            if (clickObj != null)
            {
                Ir_Temp_obj t = clickObj.Tempobj;
                setObjParameter(clickObj, emiss, t.Dist, t.Offset, t.Env, t.Humid, t.Reflec);
            }
        }

        /// <summary>
        /// Removes every shape and the selection; raises nothing.
        /// </summary>
        public void ClearAllObj()
        {
            irPoitList.Clear();
            irLineList.Clear();
            irRectList.Clear();
            irPointToPointList.Clear();
            selectobj = null;
            clickObj = null;
            this.Invalidate();
        }

        /// <summary>
        /// Removes a shape and raises onDrawDeleteObj.
        /// </summary>
        public void RemoveDrawObj(IRDrawBaseObj obj)
        {
            irPoitList.Remove(obj as IRPointObj);
            irLineList.Remove(obj as IRLineObj);
            irRectList.Remove(obj as IRRectObj);
            irPointToPointList.Remove(obj as IRPointToPointObj);
            if (clickObj == obj)
                clickObj = null;
            if (selectobj == obj)
                selectobj = null;
            updataObj = true;
            onDeleteObj(obj);
            this.Invalidate();
        }

        /// <summary>
        /// Moves the selected, unlocked shape by (dx, dy) thermal pixels, kept inside the image,
        /// and raises onDrawMoveObj.
        /// </summary>
        public void updataSelectObjPos(int dx, int dy)
        {
            if (clickObj != null && !clickObj.Islock)
            {
                moveObj(clickObj, dx, dy);
                updataObj = true;
                onMoveObj(clickObj);
                this.Invalidate();
            }
        }

        /// <summary>
        /// What the control shows, drawn into a bitmap of the control's size. It needs no window
        /// handle. The control owns the bitmap until the next call.
        /// </summary>
        public Bitmap GetIRDrawImage()
        {
            // Without a handle, bitmaps the reader raised are not shown yet: show them now.
            if (!IsHandleCreated)
                ImageShowType = imageShowType;
            if (drawImage != null)
                drawImage.Dispose();
            drawImage = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics g = Graphics.FromImage(drawImage))
            {
                g.Clear(BackColor);
                if (Image != null)
                {
                    float scale = Math.Min(Width * 1.0f / Image.Width, Height * 1.0f / Image.Height);
                    float w = Image.Width * scale, h = Image.Height * scale;
                    g.DrawImage(Image, (Width - w) / 2, (Height - h) / 2, w, h);
                }
                paintOverlay(g);
            }
            return drawImage;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            paintOverlay(pe.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            getZoomScale(this.Width, this.Height, ref IrImageRect);
            this.Invalidate();
        }

        /// <summary>
        /// Paints everything drawn over the image.
        /// </summary>
        void paintOverlay(Graphics g)
        {
            if ((imageShowType == 2 || imageShowType == 3) && isMerge && IRtransparencyImage != null)
                g.DrawImage(IRtransparencyImage, IrImageRect);
            // Nothing is laid out yet, or only the photo is shown.
            if (iRImageWith <= 0 || irImageHight <= 0 || IrImageRect.Width <= 0 || imageShowType == 1)
                return;
            if (drawIRimageRect && imageShowType > 1)
                using (Pen pen = new Pen(drawIRRecCOlor, lineWith))
                    g.DrawRectangle(pen, IrImageRect.X, IrImageRect.Y, IrImageRect.Width, IrImageRect.Height);
            if (showDrawObj)
            {
                foreach (IRDrawBaseObj obj in allObj())
                {
                    if (isShowObj(obj))
                        paintObj(g, obj);
                }
                if (selectobj != null && drawing)
                    paintObj(g, selectobj);
            }
            if (rectMaxMinObj.ShowMaxTemp)
                paintMark(g, rectMaxMinObj.MaxTempPoint, maxTempColor, tempToString(rectMaxMinObj.MaxTemp));
            if (rectMaxMinObj.ShowMinTemp)
                paintMark(g, rectMaxMinObj.MinTempPoint, minTempColor, tempToString(rectMaxMinObj.MinTemp));
            if (rectMaxMinObj.ShowMidTemp)
                paintMark(g, rectMaxMinObj.MidTempPoint, midTempColor, tempToString(rectMaxMinObj.MidTemp));
            if (showMouseTemp && mouseTemp != null && !string.IsNullOrEmpty(mouseTemp.MouseTemp))
            {
                PointF p = toScreen(mouseTemp.MouseX, mouseTemp.MouseY);
                using (Brush brush = new SolidBrush(mouseTempColor))
                    g.DrawString(mouseTemp.MouseTemp, drawFont, brush, p.X + 10, p.Y + 10);
            }
            if (showIrColorBMP && irColorBmp != null)
                g.DrawImage(irColorBmp, Width - irColorBmp.Width - 5, (Height - irColorBmp.Height) / 2, irColorBmp.Width, irColorBmp.Height);
        }

        /// <summary>
        /// Paints one shape, its name, temperatures, max/min markers and lock.
        /// </summary>
        void paintObj(Graphics g, IRDrawBaseObj obj)
        {
            Color color = obj == clickObj ? drawIRobjSelectColor : drawIRobjColor;
            PointF[] h = obj.getHandles();
            PointF a = toScreen(h[0].X, h[0].Y);
            PointF b = h.Length > 1 ? toScreen(h[1].X, h[1].Y) : a;
            string name = "";
            string temps = "";
            Ir_Temp_obj t = obj.Tempobj;
            using (Pen pen = new Pen(color, lineWith))
            {
                switch (obj.Type)
                {
                    case IRObjType.Point:
                        name = "P";
                        g.DrawEllipse(pen, a.X - drawPointSize, a.Y - drawPointSize, drawPointSize * 2, drawPointSize * 2);
                        g.DrawLine(pen, a.X - drawPointSize - drawPointLineLength, a.Y, a.X + drawPointSize + drawPointLineLength, a.Y);
                        g.DrawLine(pen, a.X, a.Y - drawPointSize - drawPointLineLength, a.X, a.Y + drawPointSize + drawPointLineLength);
                        if (t.ShowAvgTemp)
                            temps = tempToString(t.AvgTemp);
                        break;
                    case IRObjType.Rect:
                        name = "R";
                        g.DrawRectangle(pen, Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
                        break;
                    default:
                        name = obj.Type == IRObjType.Line ? "L" : "D";
                        g.DrawLine(pen, a, b);
                        if (obj.Type == IRObjType.PointToPoint)
                        {
                            g.DrawEllipse(pen, a.X - 2, a.Y - 2, 4, 4);
                            g.DrawEllipse(pen, b.X - 2, b.Y - 2, 4, 4);
                        }
                        break;
                }
            }
            if (obj.Type != IRObjType.Point)
            {
                if (t.ShowMaxTemp)
                    temps += "Max:" + tempToString(t.MaxTemp) + "\n";
                if (t.ShowMinTemp)
                    temps += "Min:" + tempToString(t.MinTemp) + "\n";
                if (t.ShowAvgTemp)
                    temps += "Avg:" + tempToString(t.AvgTemp);
                if (t.ShowMark && obj.Type != IRObjType.PointToPoint)
                {
                    paintMark(g, t.MaxTempPoint, maxTempColor, null);
                    paintMark(g, t.MinTempPoint, minTempColor, null);
                }
            }
            string text = (showObjName ? name + obj.Index + "\n" : "") + (showTemp ? temps.TrimEnd('\n') : "");
            float x = Math.Max(a.X, b.X) + drawPointSize, y = Math.Min(a.Y, b.Y);
            if (text.Length > 0)
                using (Brush brush = new SolidBrush(color))
                    g.DrawString(text, drawFont, brush, x, y);
            if (showLock && obj.Islock && lockbmp != null)
                g.DrawImage(lockbmp, x, y - lockbmp.Height);
        }

        /// <summary>
        /// A cross on a thermal pixel, with an optional label.
        /// </summary>
        void paintMark(Graphics g, Point pixel, Color color, string text)
        {
            PointF p = toScreen(pixel.X + 0.5f, pixel.Y + 0.5f);
            using (Pen pen = new Pen(color, lineWith))
            {
                g.DrawLine(pen, p.X - drawPointLineLength, p.Y, p.X + drawPointLineLength, p.Y);
                g.DrawLine(pen, p.X, p.Y - drawPointLineLength, p.X, p.Y + drawPointLineLength);
            }
            if (text != null)
                using (Brush brush = new SolidBrush(color))
                    g.DrawString(text, drawFont, brush, p.X + drawPointLineLength, p.Y);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus)
                Focus();
            if (e.Button != MouseButtons.Left || iRImageWith <= 0 || IrImageRect.Width <= 0)
                return;
            PointF p = toThermal(e.X, e.Y);
            dragLast = p;
            dragged = false;
            if (mDrawmode != IRObjType.None)
            {
                // A new shape starts inside the image, unless the limit is reached.
                if (p.X < 0 || p.Y < 0 || p.X > iRImageWith || p.Y > irImageHight)
                    return;
                // The second press of a double click adds nothing.
                if (e.Clicks > 1 || (maxDrawObjLength > 0 && allObj().Count >= maxDrawObjLength))
                    return;
                selectobj = newObj(mDrawmode);
                p = clamp(p);
                foreach (int i in new int[] { 0, 1 })
                    selectobj.setHandle(i, p);
                drawing = true;
                dragHandle = 1;
                if (mDrawmode == IRObjType.Point)
                    endDrag();
                return;
            }
            float tolerance = drawClickRec / 2f * iRImageWith / IrImageRect.Width;
            dragHandle = -1;
            selectobj = null;
            // The selected shape's handles come first, then the shapes from the top.
            if (clickObj != null && isShowObj(clickObj))
            {
                PointF[] h = clickObj.getHandles();
                for (int i = 0; i < h.Length && dragHandle < 0; i++)
                    if (Math.Abs(h[i].X - p.X) <= tolerance && Math.Abs(h[i].Y - p.Y) <= tolerance)
                        dragHandle = i;
            }
            IRDrawBaseObj hit = dragHandle >= 0 ? clickObj : null;
            List<IRDrawBaseObj> all = allObj();
            for (int i = all.Count - 1; i >= 0 && hit == null; i--)
                if (isShowObj(all[i]) && all[i].isContainsPoint(p.X, p.Y, tolerance))
                    hit = all[i];
            clickObj = hit;
            if (hit != null)
            {
                if (!hit.Islock)
                    selectobj = hit;
                onClickObj(hit);
            }
            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && selectobj != null)
            {
                PointF p = clamp(toThermal(e.X, e.Y));
                if (dragHandle >= 0)
                    selectobj.setHandle(dragHandle, p);
                else
                    moveObj(selectobj, p.X - dragLast.X, p.Y - dragLast.Y);
                dragLast = p;
                dragged = true;
            }
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            endDrag();
        }

        /// <summary>
        /// Finishes a drawing, adding the new shape, or a move or resize.
        /// </summary>
        void endDrag()
        {
            IRDrawBaseObj obj = selectobj;
            selectobj = null;
            if (obj != null && drawing)
            {
                drawing = false;
                PointF[] h = obj.getHandles();
                // A line or rectangle needs a drag.
                if (obj.Type == IRObjType.Point || h[0] != h[1])
                {
                    if (obj is IRRectObj)
                        ((IRRectObj)obj).Normalize();
                    AddDrawObj(obj);
                    clickObj = obj;
                    updataObj = true;
                    onDrawOver(obj);
                }
            }
            else if (obj != null && dragged)
            {
                if (obj is IRRectObj)
                    ((IRRectObj)obj).Normalize();
                updataObj = true;
                onMoveObj(obj);
            }
            this.Invalidate();
        }

        /// <summary>
        /// A double click locks a shape, and unlocks it while DoubleLock is on.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (clickObj != null && (!clickObj.Islock || doubleLock))
            {
                clickObj.Islock = !clickObj.Islock;
                updataObj = true;
                this.Invalidate();
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!enableKeyDown)
                return;
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (clickObj != null)
                        RemoveDrawObj(clickObj);
                    break;
                case Keys.Left:
                    updataSelectObjPos(-1, 0);
                    break;
                case Keys.Right:
                    updataSelectObjPos(1, 0);
                    break;
                case Keys.Up:
                    updataSelectObjPos(0, -1);
                    break;
                case Keys.Down:
                    updataSelectObjPos(0, 1);
                    break;
            }
        }

        /// <summary>
        /// Every shape, points first, then lines, rectangles and point pairs.
        /// </summary>
        protected List<IRDrawBaseObj> allObj()
        {
            List<IRDrawBaseObj> all = new List<IRDrawBaseObj>();
            all.AddRange(irPoitList);
            all.AddRange(irLineList);
            all.AddRange(irRectList);
            all.AddRange(irPointToPointList);
            return all;
        }

        /// <summary>
        /// Whether ShowIrObjType lets the shape show.
        /// </summary>
        bool isShowObj(IRDrawBaseObj obj)
        {
            switch (showIrObjType)
            {
                case IRObjShowType.None:
                    return false;
                case IRObjShowType.Point:
                    return obj.Type == IRObjType.Point;
                case IRObjShowType.Line:
                    return obj.Type == IRObjType.Line;
                case IRObjShowType.Rect:
                    return obj.Type == IRObjType.Rect;
                case IRObjShowType.IRObjLinePoinToPoint:
                    return obj.Type == IRObjType.PointToPoint;
                default:
                    return true;
            }
        }

        static IRDrawBaseObj newObj(IRObjType type)
        {
            switch (type)
            {
                case IRObjType.Point:
                    return new IRPointObj();
                case IRObjType.Line:
                    return new IRLineObj();
                case IRObjType.Rect:
                    return new IRRectObj();
                default:
                    return new IRPointToPointObj();
            }
        }

        /// <summary>
        /// Moves a shape by (dx, dy), less where it would leave the image.
        /// </summary>
        void moveObj(IRDrawBaseObj obj, float dx, float dy)
        {
            foreach (PointF h in obj.getHandles())
            {
                dx = Math.Max(-h.X, Math.Min(iRImageWith - 1 - h.X, dx));
                dy = Math.Max(-h.Y, Math.Min(irImageHight - 1 - h.Y, dy));
            }
            obj.Offset(dx, dy);
        }

        PointF clamp(PointF p)
        {
            return new PointF(Math.Max(0, Math.Min(iRImageWith - 1, p.X)), Math.Max(0, Math.Min(irImageHight - 1, p.Y)));
        }

        /// <summary>
        /// Thermal pixels to screen.
        /// </summary>
        protected PointF toScreen(float x, float y)
        {
            return new PointF(IrImageRect.X + x * IrImageRect.Width / iRImageWith, IrImageRect.Y + y * IrImageRect.Height / irImageHight);
        }

        /// <summary>
        /// Screen to thermal pixels.
        /// </summary>
        protected PointF toThermal(int x, int y)
        {
            return new PointF((x - IrImageRect.X) / IrImageRect.Width * iRImageWith, (y - IrImageRect.Y) / IrImageRect.Height * irImageHight);
        }
    }
}
