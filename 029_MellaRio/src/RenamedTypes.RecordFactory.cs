// Other names of built types: RecordFactory2 is the BIFF record factory RecordFactory (the readers
// and record writers of the other files call CreateRecord / GetRecord / ReadRecord under it; ltt is in RecordFactory.cs).
global using RecordFactory2 = global::RecordFactory;
