/*
 * Computes a discrete Fourier transform of 2 to FensavanConst.max_points samples, or its inverse,
 * and reduces the result to one requested view. fFT copies the input into q_array, runs the
 * recursive c_fourier over the full length, which leaves the spectrum in adr0_r/adr0_i from offset
 * 0, then selects magnitude, phase, real, imaginary or packed pairs into f_array and the caller's
 * outf_array. Finally, max_find turns that view into a weighted peak bin. All working arrays are
 * instance state, reused between calls, so calls on one instance must not overlap. The forward
 * path scales results by 1/N; the inverse path leaves them unscaled.
 */
using System;

namespace Fensavan.FensavanChartUtil
{
    class FensavanFFT
    {
        /// <summary>
        /// Length of the transform in progress; c_fourier compares its now_data with this to tell
        /// the top call (equal) from sub-transforms.
        /// </summary>
        Int32 data_size;
        /// <summary>
        /// data_size / 2, rounded down. It is the last bin kept for real input and the offset where
        /// packed imaginary or phase values start.
        /// </summary>
        Int32 half_size;
        /// <summary>
        /// Length the arrays were last allocated for. A longer request reallocates them; an equal
        /// or shorter one reuses them.
        /// </summary>
        Int32 ary_size;
        /// <summary>
        /// 1 for FFT_RI_INVERSE and FFT_SP_INVERSE, otherwise 0. It flips twiddle signs, removes
        /// per-level scaling and makes c_fourier read packed conjugate-symmetric input.
        /// </summary>
        Int32 reverseFFT;
        float q_wert;
        /// <summary>
        /// Input as floats. For the inverse modes, real parts sit at 0..half_size and imaginary
        /// parts at half_size+1..n-1, so bin k's imaginary part is at k+half_size.
        /// </summary>
        float[] q_array;
        /// <summary>
        /// Selected view before it is copied to outf_array; max_find scans entries 0..half_size of
        /// it.
        /// </summary>
        float[] f_array;
        /// <summary>
        /// Scratch for c_fourier. A sub-transform of length m writes its m results at offset m:
        /// into the adr0 pair if it is the first (even-sample) child of its parent, into the adr1
        /// pair if it is the second. The top-level result ends in adr0 at offset 0.
        /// </summary>
        float[] adr0_r;
        float[] adr0_i;
        float[] adr1_r;
        float[] adr1_i;

        public FensavanFFT()
        {
        }

        //
        // FFT
        //
        public Int32 fFT(Int32 n_points, Double[] x_array, Double[] outf_array, Double[] maxPerCut, Int32 specktrum)
        {
            Int32 ci, i;
            Int32 odd;
            Int32[] error = new Int32[1];

            // Fewer than two points or more than the configured maximum returns -1 and leaves
            // every output untouched.
            if (n_points < 2 || n_points > FensavanConst.max_points)
            {
                return -1;
            }
            // Arrays are reallocated only when this transform is longer than any buffered so far.
            if (q_array == null || n_points > ary_size)
            {
                q_array = new float[n_points];
                f_array = new float[n_points];
                adr0_r = new float[n_points * 2];
                adr0_i = new float[n_points * 2];
                adr1_r = new float[n_points * 2];
                adr1_i = new float[n_points * 2];
                ary_size = n_points;

            }
            else
            {
                for (ci = 0; ci < n_points; ci++)
                {
                    adr0_r[ci] = 0.0f;
                    adr0_i[ci] = 0.0f;
                    adr1_r[ci] = 0.0f;
                    adr1_i[ci] = 0.0f;
                }
            }
            // For example, 9 points gives half_size 4 and odd 1.
            half_size = n_points / 2;
            odd = n_points % 2;
            if (specktrum != FensavanConst.FFT_SP_INVERSE)
            {
                for (ci = 0; ci < n_points; ci++)
                {
                    q_array[ci] = (float)x_array[ci];
                }
            }
            else
            {
                // Spectrum-form inverse input holds magnitudes at 0..half_size and phases after
                // them; this turns it into the packed real/imaginary layout. For 8 points, bin 2
                // becomes q[2] = x[2]·cos(x[6]) and q[6] = x[2]·sin(x[6]). Bins 0 and 4 have no
                // phase slot and are copied as is.
                for (ci = 0; ci <= half_size; ci++)
                {
                    if (ci + half_size < n_points)
                    {
                        q_array[ci] = (float)(ci > 0 ? x_array[ci] * Math.Cos(x_array[ci + half_size])
                                                     : x_array[ci]);
                        if (ci > 0)
                        {
                            q_array[ci + half_size] =
                                (float)(x_array[ci] * Math.Sin(x_array[ci + half_size]));
                        }
                    }
                    else
                    {
                        q_array[ci] = (float)x_array[ci];
                    }
                }
            }
            data_size = n_points;
            reverseFFT = (specktrum == FensavanConst.FFT_RI_INVERSE ||
                              specktrum == FensavanConst.FFT_SP_INVERSE) ? 1 : 0;
            // Transforms the whole sequence, starting at sample 0 with stride 1.
            c_fourier(data_size, 0);
            // Modes numbered below FFT_SP, plus the real and imaginary views, yield one value per
            // bin. Their outputs above half_size stay zero, and index half_size is rewritten by
            // the loop below.
            if ((specktrum < FensavanConst.FFT_SP) || (specktrum == FensavanConst.FFT_REAL) ||
                      (specktrum == FensavanConst.FFT_IMAGINARY))
            {
                for (i = half_size; i < n_points; i++)
                {
                    f_array[i] = 0.0f;
                    outf_array[i] = (Double)0.0f;
                }
            }
            if (odd != 0)
            {
                f_array[n_points - 1] = 0.0f;
                f_array[n_points - 1] = 0.0f;
            }
            // Fills bins 0..half_size. The packed modes (FFT_SP phase, FFT_RI imaginary) place a
            // second value for bins from 1 while ci+half_size < n at ci+half_size. With 8 points,
            // bin 3's second value goes to index 7, and bin 4 has none.
            for (ci = 0; ci <= half_size; ci++)
            {
                if (specktrum == FensavanConst.FFT_SPEKTRUM ||
                         specktrum == FensavanConst.FFT_SP)
                {
                    f_array[ci] = (float)Math.Sqrt(adr0_r[ci] * adr0_r[ci] +
                                          adr0_i[ci] * adr0_i[ci]);
                    if (specktrum == FensavanConst.FFT_SP && ci > 0 && ci + half_size < n_points)
                    {
                        f_array[ci + half_size] = (float)Math.Atan2(adr0_i[ci], adr0_r[ci]);
                    }
                }
                else if (specktrum == FensavanConst.FFT_PHASE)
                {
                    f_array[ci] = (float)Math.Atan2(adr0_i[ci], adr0_r[ci]);
                }
                else if (specktrum == FensavanConst.FFT_RI)
                {
                    f_array[ci] = adr0_r[ci];
                    if (ci > 0 && ci + half_size < n_points)
                    {
                        f_array[ci + half_size] = adr0_i[ci];
                    }
                }
                else if (specktrum == FensavanConst.FFT_REAL)
                {
                    f_array[ci] = adr0_r[ci];
                }
                else if (specktrum == FensavanConst.FFT_IMAGINARY)
                {
                    f_array[ci] = adr0_i[ci];
                }
                else
                {
                    // Any other mode, the inverse ones included, copies the real result for every
                    // index, since an inverse of packed conjugate-symmetric input needs only the
                    // real part.
                    f_array[ci] = adr0_r[ci];
                    if (ci > 0 && ci + half_size < n_points)
                    {
                        f_array[ci + half_size] = adr0_r[ci + half_size];
                    }
                }
            }
            // Single-value modes copy only indices 0..half_size; packed and inverse modes copy all
            // n_points.
            for (ci = 0; ci < n_points; ci++)
            {
                if ((specktrum < FensavanConst.FFT_SP || specktrum == FensavanConst.FFT_REAL ||
                         specktrum == FensavanConst.FFT_IMAGINARY) && ci > half_size)
                {
                    break;
                }
                outf_array[ci] = f_array[ci];
            }
            // maxPerCut is both input and output: [1] is the threshold fraction, [2] the allowed
            // distance in bins, and [0] receives the weighted peak bin.
            maxPerCut[0] = max_find(half_size, error, maxPerCut[1],
                                           (Double)maxPerCut[2]);
            return 0;
        }
        /// <summary>
        /// Finds the largest of f_array[0..size], then returns the amplitude-weighted mean index of
        /// the bins strictly above percent times that peak. Example: f = {0,1,4,2,0} with percent
        /// 0.4 gives peak 4 at bin 2 and threshold 1.6, so bins 2 and 3 count: (4·2+2·3)/(4+2) ≈
        /// 2.33.
        /// </summary>
        Double max_find(Int32 size, Int32[] error, Double percent, Double cut)
        {
            Double w_max, perc, perc_val, mid_frq;
            Int32 max_pos;
            Int32 i;

            error[0] = 0;
            w_max = f_array[0];
            max_pos = 0;
            for (i = 0; i <= size; i++)
            {
                // A strict comparison keeps the first index among equal maxima.
                if (f_array[i] > w_max)
                {
                    w_max = f_array[i];
                    max_pos = i;
                }
            }
            perc = w_max * percent;
            perc_val = 0.0f;
            mid_frq = 0.0f;
            for (i = 0; i <= size; i++)
            {
                if (f_array[i] > perc)
                {
                    perc_val += f_array[i];
                    mid_frq += f_array[i] * i;
                }
            }
            // A sum below zero_check (for example, percent of 1 or more, where no bin can exceed
            // the peak) falls back to the peak index and sets flag 1.
            if (perc_val < FensavanConst.zero_check)
            {
                mid_frq = (Double)max_pos;
                error[0] |= 1;
            }
            else
            {
                mid_frq /= perc_val;
            }
            // Flag 2 marks a centroid more than cut bins away from the peak.
            if (Math.Abs(mid_frq - max_pos) > cut)
            {
                error[0] |= 2;
            }
            return mid_frq;
        }
        /// <summary>
        /// Recursive mixed-radix transform of the now_data samples q[n_call +
        /// (data_size/now_data)·j], j = 0..now_data-1. Even lengths above 2 split into even-indexed
        /// and odd-indexed halves joined by butterflies; odd lengths and length 2 are computed
        /// directly. Example with 12 points: the top call splits into length-6 calls at n_call 0
        /// and 1 (stride 2). Each of those splits into length-3 calls, at n_call 0, 2 and 1, 3
        /// (stride 4), which are computed as direct sums.
        /// </summary>
        void c_fourier(Int32 now_data, Int32 n_call)
        {
            Int32 len, h_now; 
            Int32 addr0, addr1; 
            Int32 ci, i, clamp, odd, j, temp_addr; 
            Single cosi, sini, a, b, q_a, div;

            len = now_data / 2;
            odd = now_data % 2;
            if (odd == 0 && now_data > 2)
            {
                // The first child keeps this sequence's start and takes its even samples. The
                // second starts one stride (data_size/now_data) later and takes the odd ones. Both
                // must finish before the butterflies below read their slots.
                c_fourier(len, n_call);
                c_fourier(len, n_call + data_size / now_data);
                temp_addr = now_data;
                clamp = 0;
                addr0 = 0;
                // Below the top level, results go to offset now_data. clamp selects adr1 exactly
                // for second children, whose n_call includes the added stride: n_call >=
                // half_size/now_data. In the 12-point example, the length-6 calls at n_call 0 and
                // 1 write adr0 and adr1 respectively.
                if (data_size > now_data)
                {
                    if (n_call >= half_size / now_data)
                    {
                        clamp = 1;
                    }
                    addr0 += temp_addr;
                }
                // Children of length len left their results at offset len: the even child's in
                // adr0, the odd child's in adr1.
                temp_addr = now_data / 2;

                cosi = 1.0f;
                sini = 0.0f;
                // Butterfly. With W = e^(−2πi·i/now_data), conjugated for the inverse, a+ib =
                // odd[i]·W, out[i] = (even[i] + a+ib)/2 and out[i+len] = (even[i] − a−ib)/2. The
                // inverse doubles back, so only the forward path is halved per level.
                for (i = 0; i < len; i++)
                {
                    if (i != 0)
                    {
                        sini = (Single)Math.PI * i / len;
                        if (reverseFFT != 0)
                        {
                            sini = -sini;
                        }
                        cosi = (Single)Math.Cos(sini);
                        sini = (Single)Math.Sin(sini);
                    }
                    a = adr1_r[i + temp_addr] * cosi +
                            adr1_i[i + temp_addr] * sini;
                    b = -adr1_r[i + temp_addr] * sini +
                            adr1_i[i + temp_addr] * cosi;
                    if (clamp == 0)
                    {
                        adr0_r[i + addr0] = (adr0_r[i + temp_addr] + a) / 2.0f;
                        adr0_i[i + addr0] = (adr0_i[i + temp_addr] + b) / 2.0f;
                        if (reverseFFT != 0)
                        {
                            adr0_r[i + addr0] *= 2.0f;
                            adr0_i[i + addr0] *= 2.0f;
                        }
                    }
                    else
                    {
                        adr1_r[i + addr0] = (adr0_r[i + temp_addr] + a) / 2.0f;
                        adr1_i[i + addr0] = (adr0_i[i + temp_addr] + b) / 2.0f;
                        if (reverseFFT != 0)
                        {
                            adr1_r[i + addr0] *= 2.0f;
                            adr1_i[i + addr0] *= 2.0f;
                        }
                    }
                    // At the top of a forward transform, only bins below len are made, because a
                    // real input's upper spectrum is the conjugate mirror of the lower. The top of
                    // an inverse needs the real upper half but no imaginary part. At the top the
                    // output overlaps the even child's data at [len, N). This works because
                    // iteration i reads index i+len before overwriting it and touches no other
                    // child index.
                    if (data_size != now_data || reverseFFT != 0)
                    {
                        if (clamp == 0)
                        {
                            adr0_r[i + addr0 + len] =
                                (adr0_r[i + temp_addr] - a) / 2.0f;
                            if (reverseFFT != 0)
                            {
                                adr0_r[i + addr0 + len] *= 2.0f;
                            }
                        }
                        else
                        {
                            adr1_r[i + addr0 + len] =
                                (adr0_r[i + temp_addr] - a) / 2.0f;
                            if (reverseFFT != 0)
                            {
                                adr1_r[i + addr0 + len] *= 2.0f;
                            }
                        }
                        if (data_size != now_data)
                        {
                            if (clamp == 0)
                            {
                                adr0_i[i + addr0 + len] =
                                    (adr0_i[i + temp_addr] - b) / 2.0f;
                                if (reverseFFT != 0)
                                {
                                    adr0_i[i + addr0 + len] *= 2.0f;
                                }
                            }
                            else
                            {
                                adr1_i[i + addr0 + len] =
                                    (adr0_i[i + temp_addr] - b) / 2.0f;
                                if (reverseFFT != 0)
                                {
                                    adr1_i[i + addr0 + len] *= 2.0f;
                                }
                            }
                        }
                    }
                }
                // Bin half_size is not produced by the forward butterflies (i < len), and for the
                // inverse it is overwritten here. It is the alternating sum q[0] − q[1] + q[2] −
                // …, divided by N only on the forward path. On the inverse path, indices above len
                // read their conjugate mirror data_size−i, whose real parts are equal; the
                // imaginary parts cancel in this sum.
                if (data_size == now_data)
                {
                    adr0_r[half_size] = 0.0f;
                    adr0_i[half_size] = 0.0f;
                    for (i = 0; i < data_size; i++)
                    {
                        if (reverseFFT != 0 && i > len)
                        {
                            ci = data_size - i;
                        }
                        else
                        {
                            ci = i;
                        }
                        if (i % 2 == 0)
                        {
                            adr0_r[half_size] += q_array[ci];
                        }
                        else
                        {
                            adr0_r[half_size] -= q_array[ci];
                        }
                    }
                    if (reverseFFT == 0)
                    {
                        adr0_r[half_size] /= data_size;
                    }
                }
            }
            else
            {
                // Uses the same adr0/adr1 rule as the even branch, written as n_call <
                // data_size/(2·now_data). With 12 points and length 3, n_call 0 and 1 use adr0,
                // while 2 and 3 use adr1.
                if (n_call * now_data * 2 < data_size)
                {
                    clamp = 0;
                }
                else
                {
                    clamp = 1;
                }
                addr0 = 0;
                if (data_size != now_data)
                {
                    addr0 = now_data;
                }

                // A length-2 leaf below the top is a single butterfly on samples q[n_call] and
                // q[n_call + half_size]. The forward results are halved and, for real input,
                // purely real.
                if (data_size != now_data && now_data == 2)
                {
                    if (reverseFFT == 0)
                    { 
                        if (clamp == 0)
                        {
                            adr0_r[addr0] =
                                (Single)(q_array[n_call] + q_array[n_call + half_size]) / 2.0f;
                            adr0_r[addr0 + 1] =
                                (Single)(q_array[n_call] - q_array[n_call + half_size]) / 2.0f;
                        }
                        else
                        {
                            adr1_r[addr0] =
                                (Single)(q_array[n_call] + q_array[n_call + half_size]) / 2.0f;
                            adr1_r[addr0 + 1] =
                                (Single)(q_array[n_call] - q_array[n_call + half_size]) / 2.0f;
                        }
                    }
                    else
                    {
                        // Inverse: the second input bin is j = n_call + half_size. Above half_size
                        // it is read through its mirror data_size−j, with ci = 1 marking that its
                        // imaginary part is negated. Example with 8 points and n_call 1: j = 5 is
                        // mirrored to 3, giving real q[1]±q[3] and imaginary ∓q[7], then +q[5]
                        // from bin 1 below.
                        j = n_call + half_size;
                        if (j > half_size)
                        {
                            j = data_size - j;
                            ci = 1;
                        }
                        else
                        {
                            ci = 0;
                        }
                        if (clamp == 0)
                        {
                            adr0_r[addr0] = (Single)(q_array[n_call] + q_array[j]);
                            adr0_r[addr0 + 1] = (Single)(q_array[n_call] - q_array[j]);
                        }
                        else
                        {
                            adr1_r[addr0] = (Single)(q_array[n_call] + q_array[j]);
                            adr1_r[addr0 + 1] = (Single)(q_array[n_call] - q_array[j]);
                        }
                        // The mirrored bin has an imaginary slot only if j + half_size stays
                        // inside the array, so bin half_size of an even length adds none.
                        if (j + half_size < data_size)
                        {
                            if (ci == 0)
                            {
                                if (clamp == 0)
                                {
                                    adr0_i[addr0] = (Single)q_array[j + half_size];
                                    adr0_i[addr0 + 1] = (Single)(-q_array[j + half_size]);
                                }
                                else
                                {
                                    adr1_i[addr0] = (Single)q_array[j + half_size];
                                    adr1_i[addr0 + 1] = (Single)(-q_array[j + half_size]);
                                }
                            }
                            else
                            {
                                if (clamp == 0)
                                {
                                    adr0_i[addr0] = (Single)(-q_array[j + half_size]);
                                    adr0_i[addr0 + 1] = (Single)q_array[j + half_size];
                                }
                                else
                                {
                                    adr1_i[addr0] = (Single)(-q_array[j + half_size]);
                                    adr1_i[addr0 + 1] = (Single)q_array[j + half_size];
                                }
                            }
                        }
                        // The first bin, n_call, is below half_size, so it needs no mirror. Its
                        // imaginary part adds to both outputs, except for bin 0, which has none.
                        if (n_call != 0)
                        {
                            if (clamp == 0)
                            {
                                adr0_i[addr0] += q_array[n_call + half_size];
                                adr0_i[addr0 + 1] += q_array[n_call + half_size];
                            }
                            else
                            {
                                adr1_i[addr0] += q_array[n_call + half_size];
                                adr1_i[addr0 + 1] += q_array[n_call + half_size];
                            }
                        }
                    }
                }
                else
                {
                    // Number of output bins for the direct DFT. The top of a forward transform
                    // needs only bins 0..len, the top of an inverse needs all data_size samples,
                    // and any lower leaf needs all now_data bins.
                    if (data_size == now_data)
                    {
                        if (reverseFFT != 0)
                        {
                            len = data_size;
                        }
                        else
                        {
                            len += 1;
                        }
                    }
                    else
                    {
                        len = now_data;
                    }
                    cosi = 1.0f;
                    sini = 0.0f;
                    for (i = 0; i < len; i++)
                    {
                        if (clamp == 0)
                        {
                            adr0_r[addr0 + i] = 0.0f;
                            adr0_i[addr0 + i] = 0.0f;
                        }
                        else
                        {
                            adr1_r[addr0 + i] = 0.0f;
                            adr1_i[addr0 + i] = 0.0f;
                        }
                        // Accumulates sample j times W^(i·j), with W = e^(−2πi/now_data), or its
                        // conjugate for the inverse. The reset at j = 0 leaves cos 1 and sin 0 for
                        // the whole i = 0 row, because the angle is recomputed only when both i
                        // and j are nonzero.
                        for (j = 0; j < now_data; j++)
                        {
                            if (j == 0)
                            {
                                cosi = 1.0f;
                                sini = 0.0f;
                            }
                            else
                            {
                                { 
                                    if (i != 0 && j != 0)
                                    {
                                        sini = (Single)(-2.0 * Math.PI * i * j / now_data);
                                        if (reverseFFT != 0)
                                        {
                                            sini = -sini;
                                        }
                                        cosi = (Single)Math.Cos(sini);
                                        sini = (Single)Math.Sin(sini);
                                    }
                                }
                            }
                            temp_addr = n_call + (data_size / now_data) * j;
                            ci = 0;
                            // Inverse input holds only bins 0..half_size, so higher bins are read
                            // through their conjugate mirror, and ci = 1 flips the sign of their
                            // imaginary part.
                            if (reverseFFT != 0 && temp_addr > half_size)
                            {
                                temp_addr = data_size - temp_addr;
                                ci = 1;
                            }
                            if ((i == 0) || (j == 0))
                            {
                                if (clamp == 0)
                                {
                                    adr0_r[addr0 + i] += q_array[temp_addr];
                                }
                                else
                                {
                                    adr1_r[addr0 + i] += q_array[temp_addr];
                                }
                            }
                            else
                            {
                                if (clamp == 0)
                                {
                                    adr0_r[addr0 + i] += q_array[temp_addr] * cosi;
                                }
                                else
                                {
                                    adr1_r[addr0 + i] += q_array[temp_addr] * cosi;
                                }
                            }
                            // Imaginary sums are skipped for forward length-2 sums, whose angles
                            // are multiples of π, and for the top of an inverse, whose result is
                            // taken as real.
                            if ((reverseFFT == 0
                                && now_data != 2) || (reverseFFT != 0
                                                        && data_size != now_data))
                            {
                                if (clamp == 0)
                                {
                                    adr0_i[addr0 + i] += q_array[temp_addr] * sini;
                                }
                                else
                                {
                                    adr1_i[addr0 + i] += q_array[temp_addr] * sini;
                                }
                            }
                            // Inverse only: adds the packed imaginary part Xi of the input bin, so
                            // the real part becomes Xr·cos − Xi·sin and the imaginary part Xr·sin
                            // + Xi·cos; mirrored bins use −Xi. Bin 0, and bin half_size when
                            // data_size is even, have no imaginary slot.
                            if (reverseFFT != 0 && temp_addr != 0
                                && (temp_addr != half_size || data_size % 2 != 0))
                            {
                                if (ci == 0)
                                {
                                    if (clamp == 0)
                                    {
                                        adr0_r[addr0 + i] -= q_array[temp_addr + half_size] * sini;
                                    }
                                    else
                                    {
                                        adr1_r[addr0 + i] -= q_array[temp_addr + half_size] * sini;
                                    }
                                }
                                else
                                {
                                    if (clamp == 0)
                                    {
                                        adr0_r[addr0 + i] += q_array[temp_addr + half_size] * sini;
                                    }
                                    else
                                    {
                                        adr1_r[addr0 + i] += q_array[temp_addr + half_size] * sini;
                                    }
                                }
                                if (data_size != now_data)
                                {
                                    if (ci == 0)
                                    {
                                        if (clamp == 0)
                                        {
                                            adr0_i[addr0 + i] +=
                                                q_array[temp_addr + half_size] * cosi;
                                        }
                                        else
                                        {
                                            adr1_i[addr0 + i] +=
                                                q_array[temp_addr + half_size] * cosi;
                                        }
                                    }
                                    else
                                    {
                                        if (clamp == 0)
                                        {
                                            adr0_i[addr0 + i] -=
                                                q_array[temp_addr + half_size] * cosi;
                                        }
                                        else
                                        {
                                            adr1_i[addr0 + i] -=
                                                q_array[temp_addr + half_size] * cosi;
                                        }
                                    }
                                }
                            }
                        }
                        // Forward leaves divide by their own length. Combined with the halving in
                        // each butterfly above, the whole forward result is the DFT sum divided by
                        // N; for 12 points, that is /3 at the leaf, then /2 twice.
                        if (reverseFFT == 0)
                        {
                            if (clamp == 0)
                            {
                                adr0_r[addr0 + i] /= now_data;
                            }
                            else
                            {
                                adr1_r[addr0 + i] /= now_data;
                            }
                            if (now_data != 2)
                            {
                                if (clamp == 0)
                                {
                                    adr0_i[addr0 + i] /= now_data;
                                }
                                else
                                {
                                    adr1_i[addr0 + i] /= now_data;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
