/*
 * Holds one contour element from a binary file stored as fixed 72-byte little-endian records:
 * seven doubles (xr, yr, wr[0..4]), then two Int32 (kor, typr), then two UInt32. Read and Write
 * use the same field order, and To2DSegment turns a loaded element into a geometry object.
 */
namespace GalnoNix
{
    public class CDataSezPrvku
    {
        public double xr;       // Pocatecni bod elementu x-ova souradnice
        public double yr;       // Pocatecni bod elementu y-ova souradnice

        /// <summary>
        /// Always holds five entries; Read fills them in place.
        /// </summary>
        public double[] wr = new double[5]; // Parametry elementu.

        public int kor;         // Pro k=0 normálová korekce pro ostrý roh 
                                // normálová korekce pro obloukový roh

        public int typr;        // typ segmentu: 
                                // 0 - úsečka | 1 - oblouk do prava | -1 - oblouk doleva

        public uint var1, var2;


        /// <summary>
        /// wr stays all zero here, so a new element converts to a line segment.
        /// </summary>
        public CDataSezPrvku()
        {
            this.xr = 0;
            this.yr = 0;
            this.kor = 0;
            this.typr = 0;
            this.var1 = 0;
            this.var2 = 0;
        }

        /// <summary>
        /// Running out of data on the first value returns EOF, the normal end between records.
        /// Running out later means a cut-off record and returns InvalidFileFormat. Other exceptions
        /// are not caught.
        /// </summary>
        public EWRRResult Read(System.IO.BinaryReader R)
        {
            try
            {
                this.xr = R.ReadDouble();
            }
            catch (System.IO.EndOfStreamException)
            {
                return EWRRResult.EOF;
            }

            try
            {
                this.yr = R.ReadDouble();       // Pocatecni bod elementu y-ova souradnice
                for (int i = 0; i < 5; i++)
                {
                    this.wr[i] = R.ReadDouble();// Parametry elementu.
                }
                this.kor = R.ReadInt32();       // Pro k=0 normálová korekce pro ostrý roh 
                                                 // normálová korekce pro obloukový roh
                this.typr = R.ReadInt32();      // typ segmentu: 
                                                 // 0 - úsečka | 1 - oblouk do prava | -1 - oblouk doleva

                this.var1 = R.ReadUInt32();
                this.var2 = R.ReadUInt32();
            }
            catch (System.IO.EndOfStreamException)
            {
                return EWRRResult.InvalidFileFormat;
            }

            return EWRRResult.OK;
        }

        /// <summary>
        /// Only IOException becomes FileWriteError; any other exception reaches the caller.
        /// </summary>
        public EWRRResult Write(System.IO.BinaryWriter W)
        {
            try
            {
                W.Write(this.xr);
                W.Write(this.yr);
                for (int i = 0; i < 5; i++)
                {
                    W.Write(this.wr[i]);
                }
                W.Write(this.kor);
                W.Write(this.typr);

                W.Write(this.var1);
                W.Write(this.var2);
            }
            catch (System.IO.IOException)
            {
                return EWRRResult.FileWriteError;
            }

            return EWRRResult.OK;
        }

        /// <summary>
        /// Vrati kopii segmentu 
        /// </summary>
        /// <returns>Kopie segmentu</returns>
        public Geometry.C2DSegment To2DSegment()
        {
            // The segment kind comes from wr[4], not typr, by exact comparison. 1e30 gives an
            // empty segment, 0 gives a line from (xr, yr) to (wr[0], wr[1]), and ±1 gives an arc
            // built from wr[0..3] with verzus true for +1 (wr[4] = −1 gives false). Any other
            // value yields a plain C2DSegment.
            Geometry.C2DSegment retVal = null;

            if (this.wr[4] == 1e30)
            {
                retVal = new Geometry.C2DEmptySegment();
            }
            else if (this.wr[4] == 0) // úsečka
            {
                retVal = new Geometry.C2DLineSegment(this.xr, this.yr, this.wr[0], this.wr[1]);
            }
            else if (this.wr[4] == 1 || this.wr[4] == -1) // kruh
            {
                bool verzus = (this.wr[4] > 0);
                retVal = new Geometry.C2DCircArcSegment(this.xr, this.yr, this.wr[0], this.wr[1],
                this.wr[2], this.wr[3], verzus);
            }
            else
            {
                retVal = new Geometry.C2DSegment();
            }

            return retVal;
        }
    }
}
