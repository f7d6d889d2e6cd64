using System;

internal partial class Base64Encoder : Base64Transform {
	internal sealed override Base64Transform Clone()
	{
		Base64Encoder    copy = MemberwiseClone() as Base64Encoder;

		return copy;
	}

	internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ValidationOptions state)
	{
		int    end;
		int    count;
		int    written;
		byte    value;

		Base64Transform.epo(input, inputOffset, inputCount, output, outputOffset, outputCount);
		state.SetDepth(inputOffset);
		state.SetLimit(outputOffset);

		end = inputOffset + inputCount;

		//
		// first write out the bytes that did not fit into the output last time
		//
		if (pbr != 0)
		{
		    // Bytes decoded by an earlier call that did not fit its output are written first, up
		    // to the room available now.
		    count = Math.Min(outputCount, pbr);

		    for (written = 0; written < count; written++)
		    {
		        // pbq counts which byte of the 24-bit group comes next. Byte 0 is bits 16-23, then
		        // 8-15, then 0-7.
		        output[outputOffset++] = (byte)(pbp >> (2 - pbq++) * 8);
		    }

		    outputCount -= count;
		    pbr -= count;

		    // Output is still full, so the call ends having read no input and wrote count bytes,
		    // and it is not complete.
		    if (pbr > 0)
		    {
		        state.SetDepth(0);
		        state.SetLimit(count);
		        state.SetStrict(false);
		        return;
		    }
		}

		while (inputOffset < end || flush)
		{
		    //
		    // collect up to 4 sextets, skipping padding and
		    // characters outside of the alphabet
		    //
		    while (inputOffset < end && pbs < 4)
		    {
		        value = input[inputOffset];

		        // Padding '=' (61) and any byte whose table value is 64 or more are dropped
		        // without breaking the group.
		        if (value != 61 && value < Base64Transform.aj.epr.Length && (value = Base64Transform.aj.epr[value]) < 64)
		        {
		            pbp = pbp << 6 | value;
		            pbs++;
		        }

		        inputOffset++;
		    }

		    // A full group is written only when 3 bytes fit. Otherwise it is split below, and the
		    // rest is kept in pbr/pbq for the next call.
		    if (pbs == 4 && outputCount > 2) // group of 4 complete and room for 3 bytes
		    {
		        output[outputOffset]   = (byte)(pbp >> 16);
		        output[outputOffset+1] = (byte)(pbp >> 8);
		        output[outputOffset+2] = (byte)(pbp);

		        outputCount -= 3;
		        outputOffset += 3;
		        pbs = 0;
		        continue;
		    }

		    if (pbs == 4 || flush)
		    {
		        //
		        // fill up an incomplete group on the final block
		        //
		        if (pbs < 4)
		        {
		            // A short final group is left-aligned to 24 bits. For example, 2 sextets are
		            // shifted by 12 and yield pbs-1 = 1 byte.
		            pbp <<= (4 - pbs) * 6;
		        }

		        pbr = Math.Max(0, pbs - 1);
		        pbq = 0;

		        while (pbr > 0 && outputCount > 0)
		        {
		            output[outputOffset++] = (byte)(pbp >> (2 - pbq) * 8);
		            pbq++;
		            outputCount--;
		            pbr--;
		        }

		        pbs = 0;
		    }

		    break;
		}

		//
		// report how many bytes were written and read
		//
		state.SetLimit(outputOffset - state.GetLimit());
		state.SetDepth(inputOffset - state.GetDepth());
		// The call counts as complete only when all input was read and no sextets or pending bytes
		// remain.
		state.SetStrict(inputOffset == end && pbr == 0 && pbs == 0);
	}

	internal sealed override int __n5feceb66ffc86f38d952786c(int length)
	{
		// This is an upper bound on output length. For example, 8 input chars give (8+4)/4*3 = 9,
		// which is one group more than the 6 bytes actually decoded.
		return (length + 4) / 4 * 3;
	}

	internal sealed override void __n5feceb66ffc86f38d952786c()
	{
		// This clears all carried state so a reused encoder does not mix in leftovers from the
		// last stream.
		pbr = 0;
		pbq = 0;
		pbp = 0; // bytes are left here
		pbs = 0;
	}
}
