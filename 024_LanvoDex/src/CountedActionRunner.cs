internal class CountedActionRunner:ImageHandle {
	public CountedActionRunner(Jbig2Document2 A_0):base(A_0) {

	}

   public override void Run() {
      for(int i=0; i<Counter2.GetCount(); i++) {
         ByteUtil.Step();
      }
   }
}
