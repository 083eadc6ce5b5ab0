/*
 * Composes a photo, text captions and a QR code into one bitmap. It lays out Windows Forms
 * controls at fixed pixel positions on a white panel and renders them with DrawToBitmap. GenerarQR
 * makes the 150-by-150 QR bitmap that the composing methods take as CodigoQR. Each GenerarImagen
 * overload builds its own panel, draws it into a bitmap of the panel's size, then hands the panel
 * to Liberar for disposal. GenerarControlImagen builds the two-caption layout but returns the live
 * panel, and two public flags record the last QR attempt and whether any composition has run.
 */
using System.Drawing;
using System.Windows.Forms;
using ZXing;

namespace zallaza.Clases
{
    /// <summary>
    /// Internal to the assembly. An instance holds only the two flags, so separate instances track
    /// their results separately.
    /// </summary>
    class GenerarImagenes
    {
        /// <summary>
        /// True after the most recent GenerarQR call produced a bitmap and false after one failed.
        /// The composing methods never reset it.
        /// </summary>
        public bool img_se_genero_qr = false;
        /// <summary>
        /// Set true by every composition method and set back to false only in the constructor, so
        /// it tells only that at least one composition ran on this instance.
        /// </summary>
        public bool img_se_aplico = false;

        public GenerarImagenes()
        {
            img_se_genero_qr = false;
            img_se_aplico = false;
        }

        /// <summary>
        /// Encodes CadenaQR as a 150-by-150 QR code with Margin 1. When the writer fails, it
        /// returns null rather than throwing.
        /// </summary>
        public Bitmap GenerarQR(string CadenaQR)
        {
            try
            {
                //Nueva instancia
                var writer = new BarcodeWriter
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = new ZXing.Common.EncodingOptions
                    {
                        Height = 150,
                        Width = 150,
                        Margin = 1
                    }
                };
                // The flag is raised before Write runs. If Write throws, the catch lowers it
                // again, so it ends true only when a bitmap is returned.
                img_se_genero_qr = true;
                return writer.Write(CadenaQR);
            }
            catch
            {
                // A caller that passes this null straight to a composing method gets an empty QR
                // box, since a null Image draws nothing.
                img_se_genero_qr = false;
                return null;
            }
        }

        //compone imagen según la plantilla
        public Bitmap GenerarImagen(Bitmap Foto, string Leyenda_1, string Leyenda_2, Bitmap CodigoQR)
        {
            //leo la foto y la muevo a su lienzo
            Label img_Label_02;
            // Lays out a 337-by-486 panel: the photo at (77,3) sized 171 by 169, captions at y 187
            // and 216 in 241-by-23 boxes, and the 200-by-200 QR box at (66,273). The QR box ends
            // at y 473, 13 pixels above the panel's bottom edge.
            Label img_Label_01;
            PictureBox img_Panel_Foto;
            PictureBox img_Panel_QR;
            Panel img_Panel_Salida;

            // The controls are created fresh on each call and never attached to a form. They exist
            // only long enough to be rendered.
            img_Panel_Salida = new System.Windows.Forms.Panel();
            img_Panel_QR = new System.Windows.Forms.PictureBox();
            img_Label_02 = new System.Windows.Forms.Label();
            img_Label_01 = new System.Windows.Forms.Label();
            img_Panel_Foto = new System.Windows.Forms.PictureBox();

            // The white background fills every pixel that no child covers, including the space
            // around the photo and the QR code.
            img_Panel_Salida.BackColor = System.Drawing.Color.White;

            img_Panel_QR.BorderStyle = System.Windows.Forms.BorderStyle.None;
            img_Panel_QR.Location = new System.Drawing.Point(66, 273);
            img_Panel_QR.Name = "img_Panel_QR";
            img_Panel_QR.Size = new System.Drawing.Size(200, 200);
            img_Label_02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // Each label gets its own Font object, which Liberar disposes separately after the
            // panel.
            img_Label_02.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            img_Label_02.Location = new System.Drawing.Point(53, 216);
            img_Label_02.Name = "img_Label_02";
            img_Label_02.Size = new System.Drawing.Size(241, 23);
            img_Label_01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_01.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            img_Label_01.Location = new System.Drawing.Point(53, 187);
            img_Label_01.Name = "img_Label_01";
            img_Label_01.Size = new System.Drawing.Size(241, 23);
            img_Panel_Foto.BorderStyle = System.Windows.Forms.BorderStyle.None;
            img_Panel_Foto.Location = new System.Drawing.Point(77, 3);
            img_Panel_Foto.Name = "img_Panel_Foto";
            img_Panel_Foto.Size = new System.Drawing.Size(171, 169);

            img_Panel_Salida.Controls.Add(img_Panel_QR);
            img_Panel_Salida.Controls.Add(img_Label_02);
            img_Panel_Salida.Controls.Add(img_Label_01);
            img_Panel_Salida.Controls.Add(img_Panel_Foto);

            // The panel's Location does not affect the rendered bitmap, which starts at the
            // panel's own top-left corner.
            img_Panel_Salida.Location = new System.Drawing.Point(10, 69);
            img_Panel_Salida.Name = "img_Panel_Salida";
            img_Panel_Salida.Size = new System.Drawing.Size(337, 486);

            img_Panel_Foto.Image = Foto;
            // StretchImage scales the photo to exactly 171 by 169, so a photo of another aspect
            // ratio is distorted rather than cropped.
            img_Panel_Foto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            img_Label_01.Text = Leyenda_1;
            img_Label_02.Text = Leyenda_2;

            // The QR box keeps the default Normal size mode, so a 150-by-150 code from GenerarQR
            // is drawn unscaled at the box's top-left, covering x 66 to 216 and y 273 to 423.
            img_Panel_QR.Image = CodigoQR;

            // The bitmap matches the panel's size, so each child's Bounds, relative to the panel,
            // map straight to bitmap pixels; for example, the second caption lands at x 53 to 294,
            // y 216 to 239.
            Bitmap Resultado = new Bitmap(img_Panel_Salida.Width, img_Panel_Salida.Height);
            // Paints the panel first so that its white background lies under the children drawn
            // next.
            img_Panel_Salida.DrawToBitmap(Resultado, img_Panel_Salida.ClientRectangle);
            // Children are drawn in Controls order. None of their rectangles overlap in this
            // layout, so the order does not change the result.
            foreach (Control c in img_Panel_Salida.Controls) c.DrawToBitmap(Resultado, c.Bounds); // Mono's Panel does not draw its children
            // Disposal happens only after rendering is complete. The returned bitmap is a separate
            // object from the disposed controls.
            Liberar(img_Panel_Salida);
            img_se_aplico = true;
            return Resultado;
        }

        //libera el panel ya dibujado, con sus controles, y las fuentes de sus leyendas
        private static void Liberar(Panel img_Panel_Salida)
        {
            // Collects the label fonts while the labels are still reachable through the panel's
            // Controls. It then disposes the panel, which also disposes its child controls, and
            // finally the fonts.
            System.Collections.Generic.List<Font> Fuentes = new System.Collections.Generic.List<Font>();
            // Only Label fonts are gathered, because the PictureBoxes never get a Font assigned in
            // this class.
            foreach (Control c in img_Panel_Salida.Controls) if (c is Label) Fuentes.Add(c.Font);
            img_Panel_Salida.Dispose();
            Fuentes.ForEach(f => f.Dispose());
        }

        /// <summary>
        /// Builds the same controls, positions and sizes as the two-caption GenerarImagen but
        /// returns the panel itself instead of a bitmap. Nothing is drawn or disposed, so the
        /// caller owns the panel, its children and the two label fonts.
        /// </summary>
        public Control GenerarControlImagen(Bitmap Foto, string Leyenda_1, string Leyenda_2, Bitmap CodigoQR)
        {
            //use el picture 
            //leo la foto y la muevo a su lienzo
            Label img_Label_02;
            Label img_Label_01;
            PictureBox img_Panel_Foto;
            PictureBox img_Panel_QR;
            Panel img_Panel_Salida;

            img_Panel_Salida = new System.Windows.Forms.Panel();
            img_Panel_QR = new System.Windows.Forms.PictureBox();
            img_Label_02 = new System.Windows.Forms.Label();
            img_Label_01 = new System.Windows.Forms.Label();
            img_Panel_Foto = new System.Windows.Forms.PictureBox();

            img_Panel_Salida.BackColor = System.Drawing.Color.White;

            img_Panel_QR.BorderStyle = System.Windows.Forms.BorderStyle.None;
            img_Panel_QR.Location = new System.Drawing.Point(66, 273);
            img_Panel_QR.Name = "img_Panel_QR";
            img_Panel_QR.Size = new System.Drawing.Size(200, 200);
            img_Label_02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_02.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            img_Label_02.Location = new System.Drawing.Point(53, 216);
            img_Label_02.Name = "img_Label_02";
            img_Label_02.Size = new System.Drawing.Size(241, 23);
            img_Label_01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_01.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            img_Label_01.Location = new System.Drawing.Point(53, 187);
            img_Label_01.Name = "img_Label_01";
            img_Label_01.Size = new System.Drawing.Size(241, 23);
            img_Panel_Foto.BorderStyle = System.Windows.Forms.BorderStyle.None;
            img_Panel_Foto.Location = new System.Drawing.Point(77, 3);
            img_Panel_Foto.Name = "img_Panel_Foto";
            img_Panel_Foto.Size = new System.Drawing.Size(171, 169);

            img_Panel_Salida.Controls.Add(img_Panel_QR);
            img_Panel_Salida.Controls.Add(img_Label_02);
            img_Panel_Salida.Controls.Add(img_Label_01);
            img_Panel_Salida.Controls.Add(img_Panel_Foto);

            img_Panel_Salida.Location = new System.Drawing.Point(10, 69);
            img_Panel_Salida.Name = "img_Panel_Salida";
            img_Panel_Salida.Size = new System.Drawing.Size(337, 486);

            img_Panel_Foto.Image = Foto;
            img_Panel_Foto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            img_Label_01.Text = Leyenda_1;
            img_Label_02.Text = Leyenda_2;

            img_Panel_QR.Image = CodigoQR;

            // Raised even though no image has been rendered yet; here it only marks that the panel
            // was built.
            img_se_aplico = true;
            return img_Panel_Salida;
        }


        /// <summary>
        /// Four-caption layout on a 337-by-550 panel. The photo is at the top as before, and the
        /// captions sit in two columns at x 26 and 202 and rows at y 239 and 276, each 129 by 23.
        /// The QR box is at (58,350), and its 200-pixel height ends exactly at the panel's bottom
        /// edge of 550.
        /// </summary>
        public Bitmap GenerarImagen(Bitmap Foto, string Leyenda_1, string Leyenda_2, string Leyenda_3 , string Leyenda_4, Bitmap CodigoQR)
        {
            //leo la foto y la muevo a su lienzo
            Label img_Label_02;
            Label img_Label_01;
            Label img_Label_03;
            Label img_Label_04;
            PictureBox img_Panel_Foto;
            PictureBox img_Panel_QR;
            Panel img_Panel_Salida;

            img_Panel_Salida = new System.Windows.Forms.Panel();
            img_Panel_QR = new System.Windows.Forms.PictureBox();
            img_Label_01 = new System.Windows.Forms.Label();
            img_Label_02 = new System.Windows.Forms.Label();
            img_Label_03 = new System.Windows.Forms.Label();
            img_Label_04 = new System.Windows.Forms.Label();
            img_Panel_Foto = new System.Windows.Forms.PictureBox();

            img_Panel_Salida.BackColor = System.Drawing.Color.White;

            img_Panel_Foto.BorderStyle = System.Windows.Forms.BorderStyle.None;
            img_Panel_Foto.Location = new System.Drawing.Point(77, 3);
            img_Panel_Foto.Name = "img_Panel_Foto";
            img_Panel_Foto.Size = new System.Drawing.Size(171, 169);
            // TopLeft alignment here, unlike the MiddleCenter captions of the other layouts, so
            // each caption starts at the left edge of its 129-pixel box.
            img_Label_01.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            img_Label_01.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_01.Location = new System.Drawing.Point(26, 239);
            img_Label_01.Name = "img_Label_01";
            img_Label_01.Size = new System.Drawing.Size(129, 23);
            img_Label_02.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // Only the second caption is blue; the others keep the default ForeColor.
            img_Label_02.ForeColor = System.Drawing.Color.Blue;
            img_Label_02.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_02.Location = new System.Drawing.Point(26, 276);
            img_Label_02.Name = "img_Label_02";
            img_Label_02.Size = new System.Drawing.Size(129, 23);

            img_Label_03.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // Captions 3 and 4, in the right column at x 202, are bold italic, while captions 1
            // and 2 on the left are bold only.
            img_Label_03.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_03.Location = new System.Drawing.Point(202, 239);
            img_Label_03.Name = "img_Label_03";
            // The right column spans x 202 to 331, which leaves 6 pixels before the panel's
            // 337-pixel edge.
            img_Label_03.Size = new System.Drawing.Size(129, 23);
            img_Label_04.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            img_Label_04.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f,
                System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_04.Location = new System.Drawing.Point(202, 276);
            img_Label_04.Name = "img_Label_04";
            img_Label_04.Size = new System.Drawing.Size(129, 23);
            img_Panel_QR.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The QR box sits at x 58 here, 8 pixels left of its position in the other layouts.
            img_Panel_QR.Location = new System.Drawing.Point(58, 350);
            img_Panel_QR.Name = "img_Panel_QR";
            img_Panel_QR.Size = new System.Drawing.Size(200, 200);


            img_Panel_Salida.Controls.Add(img_Panel_QR);
            img_Panel_Salida.Controls.Add(img_Label_02);
            img_Panel_Salida.Controls.Add(img_Label_01);
            img_Panel_Salida.Controls.Add(img_Label_03);
            img_Panel_Salida.Controls.Add(img_Label_04);
            img_Panel_Salida.Controls.Add(img_Panel_Foto);

            img_Panel_Salida.Location = new System.Drawing.Point(10, 69);
            img_Panel_Salida.Name = "img_Panel_Salida";
            img_Panel_Salida.Size = new System.Drawing.Size(337, 550);

            img_Panel_Foto.Image = Foto;
            img_Panel_Foto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            img_Label_01.Text = Leyenda_1;
            img_Label_02.Text = Leyenda_2;
            img_Label_03.Text = Leyenda_3;
            img_Label_04.Text = Leyenda_4;

            img_Panel_QR.Image = CodigoQR;

            Bitmap Resultado = new Bitmap(img_Panel_Salida.Width, img_Panel_Salida.Height);
            img_Panel_Salida.DrawToBitmap(Resultado, img_Panel_Salida.ClientRectangle);
            foreach (Control c in img_Panel_Salida.Controls) c.DrawToBitmap(Resultado, c.Bounds); // Mono's Panel does not draw its children
            Liberar(img_Panel_Salida);
            img_se_aplico = true;
            return Resultado;
        }

        /// <summary>
        /// Eight-caption layout on a 337-by-750 panel: the photo at the top, captions in a single
        /// column of 241-by-23 boxes in 8-point bold, and the QR box at (66,450).
        /// </summary>
        public Bitmap GenerarImagen(Bitmap Foto, string Leyenda_1, string Leyenda_2, string Leyenda_3, string Leyenda_4, string Leyenda_5, string Leyenda_6, string Leyenda_7, string Leyenda_8, Bitmap CodigoQR)
        {
            //leo la foto y la muevo a su lienzo
            Label img_Label_02;
            Label img_Label_01;
            Label img_Label_04;
            Label img_Label_03;
            Label img_Label_05;
            Label img_Label_06;
            Label img_Label_08;
            Label img_Label_07;
            PictureBox img_Panel_Foto;
            PictureBox img_Panel_QR;
            Panel img_Panel_Salida;

            img_Panel_Salida = new System.Windows.Forms.Panel();
            img_Panel_QR = new System.Windows.Forms.PictureBox();
            img_Label_02 = new System.Windows.Forms.Label();
            img_Label_01 = new System.Windows.Forms.Label();
            img_Label_04 = new System.Windows.Forms.Label();
            img_Label_03 = new System.Windows.Forms.Label();
            img_Label_05 = new System.Windows.Forms.Label();
            img_Label_06 = new System.Windows.Forms.Label();
            img_Label_08 = new System.Windows.Forms.Label();
            img_Label_07 = new System.Windows.Forms.Label();
            img_Panel_Foto = new System.Windows.Forms.PictureBox();

            img_Panel_Salida.BackColor = System.Drawing.Color.White;

            img_Panel_QR.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The QR box at (66,450) ends at y 650, which leaves 100 pixels of blank white below
            // it in the 750-pixel-tall panel, and 34 pixels above it after the last caption.
            img_Panel_QR.Location = new System.Drawing.Point(66, 450);
            img_Panel_QR.Name = "img_Panel_QR";
            img_Panel_QR.Size = new System.Drawing.Size(200, 200);
            // Captions use 8-point type here instead of 14.25, so each 241-pixel box holds more
            // characters.
            img_Label_02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_02.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // Caption tops run 187, 216, 248, 277, 306, 335, 364, 393 for captions 1 to 8. They
            // are 29 pixels apart except for 32 between captions 2 and 3, and the last caption
            // ends at 416.
            img_Label_02.Location = new System.Drawing.Point(53, 216);
            img_Label_02.Name = "img_Label_02";
            img_Label_02.Size = new System.Drawing.Size(241, 23);
            img_Label_01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_01.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_01.Location = new System.Drawing.Point(53, 187);
            img_Label_01.Name = "img_Label_01";
            img_Label_01.Size = new System.Drawing.Size(241, 23);
            // The captions are set up out of numeric order, such as 04 before 03. Each caption's
            // Location alone fixes where it appears, so caption 4 still sits below caption 3.
            img_Label_04.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_04.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_04.Location = new System.Drawing.Point(53, 277);
            img_Label_04.Name = "img_Label_04";
            img_Label_04.Size = new System.Drawing.Size(241, 23);
            img_Label_03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_03.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_03.Location = new System.Drawing.Point(53, 248);
            img_Label_03.Name = "img_Label_03";
            img_Label_03.Size = new System.Drawing.Size(241, 23);
            img_Label_05.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_05.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_05.Location = new System.Drawing.Point(53, 306);
            img_Label_05.Name = "img_Label_05";
            img_Label_05.Size = new System.Drawing.Size(241, 23);
            img_Label_06.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_06.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_06.Location = new System.Drawing.Point(53, 335);
            img_Label_06.Name = "img_Label_06";
            img_Label_06.Size = new System.Drawing.Size(241, 23);
            img_Label_08.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_08.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_08.Location = new System.Drawing.Point(53, 393);
            img_Label_08.Name = "img_Label_08";
            img_Label_08.Size = new System.Drawing.Size(241, 23);
            img_Label_07.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            img_Label_07.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f,
                System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            img_Label_07.Location = new System.Drawing.Point(53, 364);
            img_Label_07.Name = "img_Label_07";
            img_Label_07.Size = new System.Drawing.Size(241, 23);
            img_Panel_Foto.BorderStyle = System.Windows.Forms.BorderStyle.None;
            img_Panel_Foto.Location = new System.Drawing.Point(77, 3);
            img_Panel_Foto.Name = "img_Panel_Foto";
            img_Panel_Foto.Size = new System.Drawing.Size(171, 169);

            // Children are added in a different order from their vertical order, which does not
            // matter because no two rectangles overlap.
            img_Panel_Salida.Controls.Add(img_Panel_QR);
            img_Panel_Salida.Controls.Add(img_Label_02);
            img_Panel_Salida.Controls.Add(img_Label_01);
            img_Panel_Salida.Controls.Add(img_Label_03);
            img_Panel_Salida.Controls.Add(img_Label_04);
            img_Panel_Salida.Controls.Add(img_Label_05);
            img_Panel_Salida.Controls.Add(img_Label_06);
            img_Panel_Salida.Controls.Add(img_Label_07);
            img_Panel_Salida.Controls.Add(img_Label_08);
            img_Panel_Salida.Controls.Add(img_Panel_Foto);

            img_Panel_Salida.Location = new System.Drawing.Point(10, 69);
            img_Panel_Salida.Name = "img_Panel_Salida";
            img_Panel_Salida.Size = new System.Drawing.Size(337, 750);

            img_Panel_Foto.Image = Foto;
            img_Panel_Foto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            img_Label_01.Text = Leyenda_1;
            img_Label_02.Text = Leyenda_2;
            img_Label_03.Text = Leyenda_3;
            img_Label_04.Text = Leyenda_4;
            img_Label_05.Text = Leyenda_5;
            img_Label_06.Text = Leyenda_6;
            img_Label_07.Text = Leyenda_7;
            img_Label_08.Text = Leyenda_8;

            img_Panel_QR.Image = CodigoQR;

            Bitmap Resultado = new Bitmap(img_Panel_Salida.Width, img_Panel_Salida.Height);
            img_Panel_Salida.DrawToBitmap(Resultado, img_Panel_Salida.ClientRectangle);
            foreach (Control c in img_Panel_Salida.Controls) c.DrawToBitmap(Resultado, c.Bounds); // Mono's Panel does not draw its children
            Liberar(img_Panel_Salida);
            img_se_aplico = true;
            return Resultado;
        }



    }
}
