/*
 * Keeps the live TouchRecords keyed by id in a list that the owner must assign before any call.
 * Records are structs, so lookups return copies, and UpdateTouchRecord writes the changed copy
 * back. A miss in GetTouchRecord or GetMovementTouchRecord returns a zeroed record with id -1.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Controller {
    public struct TouchRecorder {
        public bool clampOrigin;
        public List<TouchRecord> records;
        
        public void AddTouchRecord(int id, Vector2 originPosition) {
            // Removing any old record first keeps ids unique, so a reused finger id starts fresh.
            DeleteTouchRecord(id);
            TouchRecord record = new TouchRecord();
            record.id = id;
            record.originPosition = originPosition;
            record.timeStart = Time.time;
            
            records.Add(record);
        }
        
        public void DeleteTouchRecord(int id) {
            int index = records.FindIndex(x => x.id == id);
            if(index == -1) { // not found
                return;
            }

            records.RemoveAt(index);
        }
        
        public void UpdateTouchRecord(int id, Vector2 newPosition) {
            int index = records.FindIndex(x => x.id == id);
            if(index == -1) { // not found
                return;
            }

            // The list indexer returns a copy, so the updated record must be written back or the
            // update is lost.
            TouchRecord record = records[index];
            record.Update(newPosition);
            records[index] = record;
        }
        
        public bool HasTouchRecord(int id) {
            int index = records.FindIndex(x => x.id == id);
            if(index == -1) { // not found
                return false;
            }

            return true;
        }
        
        public TouchRecord GetTouchRecord(int id) {
            int index = records.FindIndex(x => x.id == id);
            if(index == -1) { // not found
                TouchRecord record = new TouchRecord();
                record.id = -1;
                return record;
            }

            return records[index];
        }
        
        public TouchRecord GetMovementTouchRecord() {
            // Returns the first record that is both a drag and a long press, in the order the
            // touches began.
            int index = records.FindIndex(x => x.HasDragged && x.IsPress);
            if(index == -1) { // not found
                TouchRecord record = new TouchRecord();
                record.id = -1;
                return record;
            }

            return records[index];
        }
    }

    

    
}
